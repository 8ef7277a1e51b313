/*
 * Carries one uploaded detail line as get/set properties over private fields, with no logic or
 * validation. All members are strings except 行号, so quantities and dates arrive as text and any
 * parsing falls to the caller. It shares the property names 单号, 日期, 文件名, 业务编码 and 业务类型 with
 * HeBei_BillUploadList.
 */
using System;
using System.Data.SqlClient;
using SR.Common;

namespace fensaLio.Models
{
    /// <summary>
    /// 上传明细
    /// </summary>
    public class HeBei_BillUploadDetail
    {
		/// <summary>
		/// 单号 has no uniqueness or non-null rule here, so several detail lines can carry the same
		/// value.
		/// </summary>
		private string _单号;
        public string 单号
        {
            get { return _单号; }
            set { _单号 = value; }
        }
        private string _类型;
        public string 类型
        {
            get { return _类型; }
            set { _类型 = value; }
        }
        private string _日期;
        public string 日期
        {
            get { return _日期; }
            set { _日期 = value; }
        }
        /// <summary>
        /// 行号 is Nullable&lt;int&gt;, so it is null until set and a missing line number stays
        /// distinct from 0.
        /// </summary>
        private Nullable<int> _行号;
        public Nullable<int> 行号
        {
            get { return _行号; }
            set { _行号 = value; }
        }
        private string _文件名;
        public string 文件名
        {
            get { return _文件名; }
            set { _文件名 = value; }
        }
        private string _中心品种编码;
        public string 中心品种编码
        {
            get { return _中心品种编码; }
            set { _中心品种编码 = value; }
        }
        private string _生产批号;
        public string 生产批号
        {
            get { return _生产批号; }
            set { _生产批号 = value; }
        }
        private string _有效期限;
        public string 有效期限
        {
            get { return _有效期限; }
            set { _有效期限 = value; }
        }
        private string _生产日期;
        public string 生产日期
        {
            get { return _生产日期; }
            set { _生产日期 = value; }
        }
        private string _包装规格;
        public string 包装规格
        {
            get { return _包装规格; }
            set { _包装规格 = value; }
        }
        private string _计量单位;
        public string 计量单位
        {
            get { return _计量单位; }
            set { _计量单位 = value; }
        }
        /// <summary>
        /// 数量 is text: "12.5" is kept as those characters, and nothing converts or range-checks it.
        /// </summary>
        private string _数量;
        public string 数量
        {
            get { return _数量; }
            set { _数量 = value; }
        }
        private string _时间;
        public string 时间
        {
            get { return _时间; }
            set { _时间 = value; }
        }
        /// <summary>
        /// 统一社会信用代码 and 客户区域编码 are stored as given, with no length or format check.
        /// </summary>
        private string _统一社会信用代码;
        public string 统一社会信用代码
        {
            get { return _统一社会信用代码; }
            set { _统一社会信用代码 = value; }
        }
        private string _客户名称;
        public string 客户名称
        {
            get { return _客户名称; }
            set { _客户名称 = value; }
        }
        private string _客户区域编码;
        public string 客户区域编码
        {
            get { return _客户区域编码; }
            set { _客户区域编码 = value; }
        }
        private string _入出库类型;
        public string 入出库类型
        {
            get { return _入出库类型; }
            set { _入出库类型 = value; }
        }
        /// <summary>
        /// 药品条形码 is a string, so leading zeros in a barcode are kept.
        /// </summary>
        private string _药品条形码;
        public string 药品条形码
        {
            get { return _药品条形码; }
            set { _药品条形码 = value; }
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
        /// 创建时间 is text like the other date members, so 日期, 时间, 有效期限 and 生产日期 can each hold a
        /// different format.
        /// </summary>
        private string _创建时间;
        public string 创建时间
        {
            get { return _创建时间; }
            set { _创建时间 = value; }
        }
        private string _商品编码;
        public string 商品编码
        {
            get { return _商品编码; }
            set { _商品编码 = value; }
        }
        private string _通用名称;
        public string 通用名称
        {
            get { return _通用名称; }
            set { _通用名称 = value; }
        }
        /// <summary>
        /// The backing field is _taskNo, but code that reads public properties by name, such as
        /// reflection or data binding, sees 业务编码.
        /// </summary>
        private string _taskNo;
        public string 业务编码
        {
            get { return _taskNo; }
            set { _taskNo = value; }
        }
        /// <summary>
        /// Likewise, _taskType is exposed only as 业务类型.
        /// </summary>
        private string _taskType;
        public string 业务类型
        {
            get { return _taskType; }
            set { _taskType = value; }
        }
    }
}
