/*
 * Dialog that lists the detail lines of one uploaded bill. The caller sets danhao before showing
 * it. On load the grid gets sixteen columns and is bound to the bill lines whose 单号 equals danhao
 * exactly, and the title reports how many rows matched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using fensaLio.Models;
using SR.Common;

namespace elteMex
{
    /// <summary>
    /// 查看明细：显示单号为 danhao 的上传记录的明细行
    /// </summary>
    public partial class DlgInfoUploadDetail : Form
    {
        private DataGridViewX dgvDetail;

        /// <summary>
        /// 要查看的单号
        /// </summary>
        public string danhao { get; set; }

        public DlgInfoUploadDetail()
        {
            InitializeComponent();
        }

        private void DlgInfoUploadDetail_Load(object sender, EventArgs e)
        {
            try
            {
                Common.FormatDataGridView(dgvDetail);
                foreach (string name in new[] { "单号", "业务编码", "业务类型", "行号", "中心品种编码", "生产批号", "有效期限", "包装规格", "计量单位", "数量", "时间", "统一社会信用代码", "客户名称", "客户区域编码", "入出库类型", "文件名" })
                {
                    Common.DataGridAddColumn(dgvDetail, name, name);
                }
                // The bill number is matched here rather than pasted into the SQL text.
                dgvDetail.DataSource = new BindingCollection<HeBei_BillUploadDetail>(
                    HeBeiServices.Instance.HeBei_BillUploadDetail.GetBillList("").FindAll(m => m.单号 == danhao));
                // Rows.Count is read after binding, so the title counts the filtered rows. With
                // danhao "A1" and three matches, the title ends 共计【3】条.
                Text = string.Format("查看明细【{0}】共计【{1}】条", danhao, dgvDetail.Rows.Count);
            }
            catch (Exception ex)
            {
                // Any failure during loading, including the query, is shown in a dialog and the
                // form stays open.
                TaskDialog.Show("", eTaskDialogIcon.Stop, "错误", ex.Message, eTaskDialogButton.Ok);
            }
        }

        private void InitializeComponent()
        {
            this.dgvDetail = new DataGridViewX();
            this.SuspendLayout();
            this.dgvDetail.Dock = DockStyle.Fill;
            this.dgvDetail.Name = "dgvDetail";
            this.Controls.Add(this.dgvDetail);
            this.ClientSize = new Size(900, 400);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "查看明细";
            this.Load += new EventHandler(this.DlgInfoUploadDetail_Load);
            this.ResumeLayout(false);
        }
    }
}
