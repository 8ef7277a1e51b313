/*
 * Carries one area row as get/set properties, each reading and writing its own private field with
 * no checks, so null or any text is stored as given.
 */
namespace fensaLio.Models
{
    public  class HeBei_Area
    {
		/// <summary>
		/// Id is the only numeric member and reads 0 until set; all the others are strings.
		/// </summary>
		private int _id;
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _区域编码;
        public string 区域编码
        {
            get { return _区域编码; }
            set { _区域编码 = value; }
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
        private string _拼音码;
        public string 拼音码
        {
            get { return _拼音码; }
            set { _拼音码 = value; }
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
        /// <summary>
        /// 创建时间 is plain text and is never parsed, so its date format is whatever the caller
        /// stored.
        /// </summary>
        private string _创建时间;
        public string 创建时间
        {
            get { return _创建时间; }
            set { _创建时间 = value; }
        }
    }
}
