/*
 * Carries one row that holds 区域编码 alongside 客户编码 and 统一社会信用代码, as get/set properties over private
 * fields with no validation.
 */
namespace fensaLio.Models
{
    public  class HeBei_AreaDZ
    {
		/// <summary>
		/// Id is an int that reads 0 until assigned; every other member is a string that stays null
		/// until set.
		/// </summary>
		private int _Id;
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        private string _区域编码;
        public string 区域编码
        {
            get { return _区域编码; }
            set { _区域编码 = value; }
        }
        private string _客户编码;
        public string 客户编码
        {
            get { return _客户编码; }
            set { _客户编码 = value; }
        }
        private string _统一社会信用代码;
        public string 统一社会信用代码
        {
            get { return _统一社会信用代码; }
            set { _统一社会信用代码 = value; }
        }
        private string _创建人编码;
        public string 创建人编码
        {
            get { return _创建人编码; }
            set { _创建人编码 = value; }
        }
        private string _创建人;
        public string 创建人
        {
            get { return _创建人; }
            set { _创建人 = value; }
        }
        private string _创建时间;
        public string 创建时间
        {
            get { return _创建时间; }
            set { _创建时间 = value; }
        }
        /// <summary>
        /// 客户名称, 区域名称 and 区域全称 are stored copies of text; nothing here keeps them matched with the
        /// codes above, so they can disagree if only one side is changed.
        /// </summary>
        private string _客户名称;
        public string 客户名称
        {
            get { return _客户名称; }
            set { _客户名称 = value; }
        }
        private string _区域名称;
        public string 区域名称
        {
            get { return _区域名称; }
            set { _区域名称 = value; }
        }
        private string _区域全称;
        public string 区域全称
        {
            get { return _区域全称; }
            set { _区域全称 = value; }
        }
    }
}
