/*
 * Carries one row holding 中心品种编码 together with 商品编码 and descriptive goods text, as get/set
 * properties over private fields with no checks.
 */
namespace fensaLio.Models
{
    public  class HeBei_GoodsDZ
    {
		/// <summary>
		/// Id is an int that reads 0 until set; all other members are strings stored as assigned.
		/// </summary>
		private int _Id;
        public int Id
        {
            get { return _Id; }
            set { _Id = value; }
        }
        /// <summary>
        /// 中心品种编码 and 商品编码 are separate members, so one object can hold either code without the
        /// other; HeBei_Goods carries both names too.
        /// </summary>
        private string _中心品种编码;
        public string 中心品种编码
        {
            get { return _中心品种编码; }
            set { _中心品种编码 = value; }
        }

		private string _商品编码;
        public string 商品编码
        {
            get { return _商品编码; }
            set { _商品编码 = value; }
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
        /// 通用名称 and 药品通用名称 are two distinct fields, and nothing here copies one into the other.
        /// </summary>
        private string _通用名称;
        public string 通用名称
        {
            get { return _通用名称; }
            set { _通用名称 = value; }
        }
        private string _药品通用名称;
        public string 药品通用名称
        {
            get { return _药品通用名称; }
            set { _药品通用名称 = value; }
        }
        private string _产品类别;
        public string 产品类别
        {
            get { return _产品类别; }
            set { _产品类别 = value; }
        }
        private string _剂型;
        public string 剂型
        {
            get { return _剂型; }
            set { _剂型 = value; }
        }
        private string _规格;
        public string 规格
        {
            get { return _规格; }
            set { _规格 = value; }
        }
        private string _生产企业;
        public string 生产企业
        {
            get { return _生产企业; }
            set { _生产企业 = value; }
        }
        private string _批准文号;
        public string 批准文号
        {
            get { return _批准文号; }
            set { _批准文号 = value; }
        }
        /// <summary>
        /// 批准日期 is text like 创建时间 and is never parsed, so any format passes through.
        /// </summary>
        private string _批准日期;
        public string 批准日期
        {
            get { return _批准日期; }
            set { _批准日期 = value; }
        }
        /// <summary>
        /// 药品本位码 is a string, so leading zeros are kept.
        /// </summary>
        private string _药品本位码;
        public string 药品本位码
        {
            get { return _药品本位码; }
            set { _药品本位码 = value; }
        }
    }
}
