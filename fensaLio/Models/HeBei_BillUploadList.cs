/*
 * Carries one upload list entry as get/set properties over private fields, all strings, with no
 * logic or validation. Alongside message fields such as 消息ID, 消息类型 and 版本, it holds supplier and
 * creation details and an 上传状态 value, each stored exactly as assigned.
 */
using System.Data.SqlClient;
using SR.Common;

namespace fensaLio.Models
{
    /// <summary>
    /// 上传列表
    /// </summary>
    public class HeBei_BillUploadList
    {
		/// <summary>
		/// 单号 has no uniqueness or non-null rule here; it is also a property name in
		/// HeBei_BillUploadDetail.
		/// </summary>
		private string _单号;
        public string 单号
        {
            get { return _单号; }
            set { _单号 = value; }
        }
        private string _日期;
        public string 日期
        {
            get { return _日期; }
            set { _日期 = value; }
        }
        private string _业务编码;
        public string 业务编码
        {
            get { return _业务编码; }
            set { _业务编码 = value; }
        }
        private string _业务类型;
        public string 业务类型
        {
            get { return _业务类型; }
            set { _业务类型 = value; }
        }
        private string _版本;
        public string 版本
        {
            get { return _版本; }
            set { _版本 = value; }
        }
        private string _消息ID;
        public string 消息ID
        {
            get { return _消息ID; }
            set { _消息ID = value; }
        }
        private string _文件名;
        public string 文件名
        {
            get { return _文件名; }
            set { _文件名 = value; }
        }
        private string _消息类型;
        public string 消息类型
        {
            get { return _消息类型; }
            set { _消息类型 = value; }
        }
        private string _单位编号;
        public string 单位编号
        {
            get { return _单位编号; }
            set { _单位编号 = value; }
        }
        private string _生成时间;
        public string 生成时间
        {
            get { return _生成时间; }
            set { _生成时间 = value; }
        }
        /// <summary>
        /// 接受Id is text, unlike the int Id members of the area and goods models.
        /// </summary>
        private string _接受Id;
        public string 接受Id
        {
            get { return _接受Id; }
            set { _接受Id = value; }
        }
        /// <summary>
        /// 消息类型2 is a separate field from 消息类型, so setting one never changes the other.
        /// </summary>
        private string _消息类型2;
        public string 消息类型2
        {
            get { return _消息类型2; }
            set { _消息类型2 = value; }
        }
        private string _单位名称;
        public string 单位名称
        {
            get { return _单位名称; }
            set { _单位名称 = value; }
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
        /// 创建时间, 生成时间, 制单时间 and 记账时间 are all text, so no order between them is enforced and none is
        /// parsed here.
        /// </summary>
        private string _创建时间;
        public string 创建时间
        {
            get { return _创建时间; }
            set { _创建时间 = value; }
        }
        /// <summary>
        /// 上传状态 accepts any string; the class sets no default, so it reads null until assigned.
        /// </summary>
        private string _上传状态;
        public string 上传状态
        {
            get { return _上传状态; }
            set { _上传状态 = value; }
        }
        private string _供货单位;
        public string 供货单位
        {
            get { return _供货单位; }
            set { _供货单位 = value; }
        }
        /// <summary>
        /// 供货商区域编码 is a free string; nothing here checks it against any area record.
        /// </summary>
        private string _供货商区域编码;
        public string 供货商区域编码
        {
            get { return _供货商区域编码; }
            set { _供货商区域编码 = value; }
        }
        private string _统一社会信用代码;
        public string 统一社会信用代码
        {
            get { return _统一社会信用代码; }
            set { _统一社会信用代码 = value; }
        }
        /// <summary>
        /// 制单人 and 记账人 are separate from 创建人, each kept in its own field.
        /// </summary>
        private string _制单人;
        public string 制单人
        {
            get { return _制单人; }
            set { _制单人 = value; }
        }
        private string _制单时间;
        public string 制单时间
        {
            get { return _制单时间; }
            set { _制单时间 = value; }
        }
        private string _记账人;
        public string 记账人
        {
            get { return _记账人; }
            set { _记账人 = value; }
        }
        private string _记账时间;
        public string 记账时间
        {
            get { return _记账时间; }
            set { _记账时间 = value; }
        }
        /// <summary>
        /// 客户名称 is stored next to 供货单位, and this class enforces no link between the two.
        /// </summary>
        private string _客户名称;
        public string 客户名称
        {
            get { return _客户名称; }
            set { _客户名称 = value; }
        }
    }
}
