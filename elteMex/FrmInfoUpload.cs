/*
 * A form that lists bills and stock rows read through HeBeiServices on several tabs and can send
 * all pending ones at once. Each tab's search button builds a SQL filter string from that tab's
 * dates, combo box and order-number box, stores the result in a list field and binds it to that
 * tab's grid. Load sets up the grids, runs the first tab's search, then reads the enterprise
 * settings into BaseParams. btnUpLoadAll_Click checks those settings first, so they must be read
 * before it can run. It then queries and passes rows to the in, out, stock and PD upload helpers
 * in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;
using DevComponents.Editors.DateTimeAdv;
using fensaLio.Models;
using SR.Common;

namespace elteMex
{
    public partial class FrmInfoUpload : Form
    {
        private System.ComponentModel.IContainer components;
        private Bar bar1;
        private ButtonItem btnSearch;
        private ButtonItem btnUpLoadAll;
        private ButtonItem btnExit;
        private SplitContainer splitContainer1;
        private SuperTabControl superTabControl2;
        private SuperTabControlPanel superTabControlPanel9;
        private DataGridViewX dgvBillUpload;
        private Bar bar5;
        private LabelItem lblBillUpload;
        private GroupPanel groupPanel3;
        private LabelX labelX1;
        private TextBoxX txt_DanHao;
        private SuperTabItem BillUploadTab;
        private ComboBoxEx cmb_UploadType;
        private ComboItem comboItem4;
        private ComboItem comboItem5;
        private ComboItem comboItem6;
        private LabelX labelX2;
        private DateTimeInput dtm_End;
        private LabelX labelX3;
        private DateTimeInput dtm_Start;
        private LabelX labelX23;
        private SuperTabControl superTabControl1;
        private SuperTabControlPanel superTabControlPanel1;
        private DataGridViewX dgvBillInto;
        private Bar bar2;
        private LabelItem lblBillInto;
        private GroupPanel groupPanel1;
        private ComboBoxEx cmb_UploadState1;
        private ComboItem comboItem10;
        private ComboItem comboItem11;
        private ComboItem comboItem12;
        private LabelX labelX6;
        private DateTimeInput dtm_End1;
        private LabelX labelX7;
        private DateTimeInput dtm_Start1;
        private LabelX labelX8;
        private LabelX labelX10;
        private TextBoxX txt_DanHao1;
        private SuperTabItem superTabItem1;
        private SuperTabControlPanel superTabControlPanel2;
        private DataGridViewX dataGridViewX2;
        private Bar bar3;
        private LabelItem labelItem2;
        private GroupPanel groupPanel2;
        private ComboItem comboItem19;
        private ComboItem comboItem20;
        private ComboItem comboItem21;
        private LabelX labelX12;
        private LabelX labelX13;
        private LabelX labelX14;
        private ComboItem comboItem25;
        private ComboItem comboItem26;
        private ComboItem comboItem27;
        private LabelX labelX16;
        private LabelX labelX17;
        private SuperTabControlPanel superTabControlPanel3;
        private DataGridViewX dgvBillStock;
        private Bar bar4;
        private LabelItem lblBillStock;
        private GroupPanel groupPanel4;
        private SuperTabItem superTabItem3;
        private ButtonItem btnJieKouSetting;
        private ButtonX btnUpload1;
        private ButtonX btnSearch3;
        private ButtonX btnUpload3;
        private ButtonX btnSearch1;
        private SuperTabControlPanel superTabControlPanel4;
        private DataGridViewX dgvBillOut;
        private Bar bar6;
        private LabelItem lblBillOut;
        private GroupPanel groupPanel5;
        private ButtonX btnSearch2;
        private ButtonX btnUpload2;
        private ComboBoxEx cmb_UploadState2;
        private ComboItem comboItem7;
        private ComboItem comboItem8;
        private ComboItem comboItem9;
        private LabelX labelX5;
        private DateTimeInput dtm_End2;
        private LabelX labelX9;
        private DateTimeInput dtm_Start2;
        private LabelX labelX15;
        private LabelX labelX18;
        private TextBoxX txt_DanHao2;
        private SuperTabItem superTabItem4;
        private ComboItem comboItem1;
        private SuperTabControlPanel superTabControlPanel5;
        private DataGridViewX dgvBillPD;
        private Bar bar7;
        private LabelItem lblBillPD;
        private GroupPanel groupPanel6;
        private ButtonX btnSearch4;
        private ButtonX btnUpload4;
        private ComboBoxEx cmb_UploadState4;
        private ComboItem comboItem2;
        private ComboItem comboItem3;
        private ComboItem comboItem13;
        private LabelX labelX4;
        private DateTimeInput dtm_End4;
        private LabelX labelX11;
        private DateTimeInput dtm_Start4;
        private LabelX labelX19;
        private LabelX labelX20;
        private TextBoxX txt_DanHao4;
        private SuperTabItem superTabItem2;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem btnDetail;
        private CheckBoxX chk_IsNoDZUpload;
        private ButtonItem btnUpLoadCancel;
        private CheckBoxX chk_IsNoInfoGoods;

        /// <summary>
        /// Reads from the path in BaseParams.ConfigFilePath, taken when the form is constructed.
        /// Load reads the upload settings through it.
        /// </summary>
        IniFiles ini = new IniFiles(BaseParams.ConfigFilePath);
        /// <summary>
        /// Holds the last result of btnSearch_Click and backs dgvBillUpload. Each search replaces
        /// the list rather than adding to it.
        /// </summary>
        List<HeBei_BillUploadList> listBillUpload = new List<HeBei_BillUploadList>();
        List<HeBei_BillUploadList> listBillInto = new List<HeBei_BillUploadList>();
        List<HeBei_BillUploadList> listBillOut = new List<HeBei_BillUploadList>();
        /// <summary>
        /// Holds detail rows, not bill rows. btnSearch3_Click and btnUpLoadAll_Click both overwrite
        /// it, so an upload-all replaces what the stock tab last loaded without rebinding that
        /// grid.
        /// </summary>
        List<HeBei_BillUploadDetail> listBillStock = new List<HeBei_BillUploadDetail>();
        List<HeBei_BillUploadList> listBillPD = new List<HeBei_BillUploadList>();
        public FrmInfoUpload()
        {
            InitializeComponent();
        }
        #region 事件
        /// <summary>
        /// Order matters here: grids are formatted and given columns before any search binds data
        /// to them. The first tab is searched before the settings are read, which works because
        /// that search does not use BaseParams.
        /// </summary>
        private void FrmInfoUpload_Load(object sender, EventArgs e)
        {
            try
            {
                Common.FormatDataGridView(dgvBillUpload);
                Common.FormatDataGridView(dgvBillInto);
                Common.FormatDataGridView(dgvBillOut);
                Common.FormatDataGridView(dgvBillStock);
                Common.FormatDataGridView(dgvBillPD);
                Common.SetButtonEnable(bar1, 0);
                InitDgvBillUpload();
                InitDgvBillInto();
                InitDgvBillOut();
                InitDgvBillStock();
                InitDgvBillPD();
                // Start and end are both set to today, so each tab's default range covers a single
                // day.
                dtm_Start.Value = DateTime.Now;
                dtm_End.Value = DateTime.Now;
                dtm_Start1.Value = DateTime.Now;
                dtm_End1.Value = DateTime.Now;
                dtm_Start2.Value = DateTime.Now;
                dtm_End2.Value = DateTime.Now;
                dtm_Start4.Value = DateTime.Now;
                dtm_End4.Value = DateTime.Now;

                // Only the first tab is filled on open. The other tabs stay empty until their own
                // search buttons are pressed. btnSearch_Click catches its own errors, so a failed
                // search does not stop the settings below from being read.
                btnSearch_Click(null, null);
                // btnUpLoadAll_Click refuses to run while the enterprise number, enterprise name
                // or upload file path is empty.
                BaseParams.HeBei_QiYeBH = ini.IniReadValue("河北追溯配置", "企业编号");
                BaseParams.HeBei_QiYeMC = ini.IniReadValue("河北追溯配置", "企业名称");
                BaseParams.HeBei_UploadFilePath =
                    ini.IniReadValue("河北追溯配置", "上报文件路径");

                // Any text Convert.ToDateTime accepts is reduced to its time of day in 24-hour
                // form, for example "6:30 PM" becomes "18:30:00". The inner catch keeps a bad
                // value from reaching the outer handler and stopping the load.
                try
                {
                    BaseParams.HeBei_UploadTime = Convert.ToDateTime(
                        ini.IniReadValue("河北追溯配置", "每日上传时间")).ToString("HH:mm:ss");
                }
                catch (Exception)
                {
                    // Used when the stored time cannot be parsed.
                    BaseParams.HeBei_UploadTime = "18:00:00";
                }

            }
            catch (Exception ex)
            {
                // Any other failure during load stops the remaining steps and is shown in a
                // dialog. The form stays open.
                TaskDialog.Show("", eTaskDialogIcon.Stop, "错误", ex.Message, eTaskDialogButton.OkCancel);
            }
        }
        #endregion
        #region 方法
        /// <summary>
        /// Columns are added in display order. This is called once from Load, before the grid is
        /// first bound.
        /// </summary>
        private void InitDgvBillUpload()
        {
            Common.DataGridAddColumn(dgvBillUpload, "单号", "单号");
            Common.DataGridAddColumn(dgvBillUpload, "日期", "日期");
            Common.DataGridAddColumn(dgvBillUpload, "业务编码", "业务编码");
            Common.DataGridAddColumn(dgvBillUpload, "业务类型", "业务类型");
            Common.DataGridAddColumn(dgvBillUpload, "版本", "版本");
            Common.DataGridAddColumn(dgvBillUpload, "消息ID", "消息ID");
            Common.DataGridAddColumn(dgvBillUpload, "文件名", "文件名");
            Common.DataGridAddColumn(dgvBillUpload, "消息类型", "消息类型");
            Common.DataGridAddColumn(dgvBillUpload, "单位编号", "单位编号");
            Common.DataGridAddColumn(dgvBillUpload, "生成时间", "生成时间");
            Common.DataGridAddColumn(dgvBillUpload, "接受Id", "接受Id");
            Common.DataGridAddColumn(dgvBillUpload, "消息类型2", "消息类型2");
            Common.DataGridAddColumn(dgvBillUpload, "单位名称", "单位名称");
            Common.DataGridAddColumn(dgvBillUpload, "创建人编码", "创建人编码");
            Common.DataGridAddColumn(dgvBillUpload, "创建人", "创建人");
            Common.DataGridAddColumn(dgvBillUpload, "创建时间", "创建时间");
        }
        /// <summary>
        /// The in-bill grid leads with upload state and shows supplier columns. The out-bill grid
        /// below shows customer columns in the same positions.
        /// </summary>
        private void InitDgvBillInto()
        {
            Common.DataGridAddColumn(dgvBillInto, "上传状态", "上传状态");
            Common.DataGridAddColumn(dgvBillInto, "单号", "单号");
            Common.DataGridAddColumn(dgvBillInto, "日期", "日期");
            Common.DataGridAddColumn(dgvBillInto, "业务编码", "业务编码");
            Common.DataGridAddColumn(dgvBillInto, "业务类型", "业务类型");
            Common.DataGridAddColumn(dgvBillInto, "消息类型", "消息类型");
            Common.DataGridAddColumn(dgvBillInto, "供货单位", "供货单位");
            Common.DataGridAddColumn(dgvBillInto, "供货商区域编码", "供货商区域编码");
            Common.DataGridAddColumn(dgvBillInto, "统一社会信用代码", "统一社会信用代码");
            Common.DataGridAddColumn(dgvBillInto, "制单人", "制单人");
            Common.DataGridAddColumn(dgvBillInto, "制单时间", "制单时间");
            Common.DataGridAddColumn(dgvBillInto, "记账人", "记账人");
            Common.DataGridAddColumn(dgvBillInto, "记账时间", "记账时间");
        }
        private void InitDgvBillOut()
        {
            Common.DataGridAddColumn(dgvBillOut, "上传状态", "上传状态");
            Common.DataGridAddColumn(dgvBillOut, "单号", "单号");
            Common.DataGridAddColumn(dgvBillOut, "日期", "日期");
            Common.DataGridAddColumn(dgvBillOut, "业务编码", "业务编码");
            Common.DataGridAddColumn(dgvBillOut, "业务类型", "业务类型");
            Common.DataGridAddColumn(dgvBillOut, "消息类型", "消息类型");
            Common.DataGridAddColumn(dgvBillOut, "客户名称", "客户名称");
            Common.DataGridAddColumn(dgvBillOut, "客户区域编码", "客户区域编码");
            // Unlike most columns, the two name arguments differ here. The second one adds an
            // ID-card alternative to the credit code.
            Common.DataGridAddColumn(dgvBillOut, "统一社会信用代码", "统一社会信用代码（身份证号）");
            Common.DataGridAddColumn(dgvBillOut, "制单人", "制单人");
            Common.DataGridAddColumn(dgvBillOut, "制单时间", "制单时间");
            Common.DataGridAddColumn(dgvBillOut, "记账人", "记账人");
            Common.DataGridAddColumn(dgvBillOut, "记账时间", "记账时间");
        }
        /// <summary>
        /// Defines columns for detail rows, which carry goods, batch, expiry and quantity rather
        /// than bill header fields. The quantity column again passes two differing name arguments.
        /// </summary>
        private void InitDgvBillStock()
        {
            Common.DataGridAddColumn(dgvBillStock, "中心品种编码", "中心品种编码");
            Common.DataGridAddColumn(dgvBillStock, "商品编码", "商品编码");
            Common.DataGridAddColumn(dgvBillStock, "通用名称", "通用名称");
            Common.DataGridAddColumn(dgvBillStock, "包装规格", "包装规格");
            Common.DataGridAddColumn(dgvBillStock, "生产批号", "生产批号");
            Common.DataGridAddColumn(dgvBillStock, "有效期限", "有效期限");
            Common.DataGridAddColumn(dgvBillStock, "数量", "库存");
            Common.DataGridAddColumn(dgvBillStock, "计量单位", "计量单位");
        }
        /// <summary>
        /// The PD grid has no counterparty columns, only state, order, date, business and
        /// bookkeeping fields.
        /// </summary>
        private void InitDgvBillPD()
        {
            Common.DataGridAddColumn(dgvBillPD, "上传状态", "上传状态");
            Common.DataGridAddColumn(dgvBillPD, "单号", "单号");
            Common.DataGridAddColumn(dgvBillPD, "日期", "日期");
            Common.DataGridAddColumn(dgvBillPD, "业务编码", "业务编码");
            Common.DataGridAddColumn(dgvBillPD, "业务类型", "业务类型");
            Common.DataGridAddColumn(dgvBillPD, "制单人", "制单人");
            Common.DataGridAddColumn(dgvBillPD, "制单时间", "制单时间");
            Common.DataGridAddColumn(dgvBillPD, "记账人", "记账人");
            Common.DataGridAddColumn(dgvBillPD, "记账时间", "记账时间");
        }
        #endregion

        #region 首页
        /// <summary>
        /// Queries the upload record list by the column names it exposes (日期, 消息类型, 单号), unlike the
        /// tab searches, which filter on the t1 aliases. Both dates are formatted yyyy-MM-dd and
        /// compared with &gt;= and &lt;=, so a one-day range still matches that whole day's rows by
        /// date text.
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                                    string whereStr = " and 日期>='" + dtm_Start.Value.ToString("yyyy-MM-dd") + "' and 日期 <='" +
                                     dtm_End.Value.ToString("yyyy-MM-dd") + "'";

                // Index 0 adds no type filter. Indexes 1, 2 and 3 restrict 消息类型 to 'in', 'out' and
                // 'init'. Any higher index adds nothing.
                if (cmb_UploadType.SelectedIndex > 0)
                {
                    if (cmb_UploadType.SelectedIndex == 1)
                        whereStr += " and 消息类型='in'";
                    else if (cmb_UploadType.SelectedIndex == 2)
                        whereStr += " and 消息类型='out'";
                    else if (cmb_UploadType.SelectedIndex == 3)
                        whereStr += " and 消息类型='init'";
                }
                if (!string.IsNullOrEmpty(txt_DanHao.Text))
                {
               // Single quotes are doubled so the typed text stays inside the SQL literal. For
               // example, A'1 becomes 'A''1'.
               whereStr += " and 单号='" + txt_DanHao.Text.Replace("'", "''") + "'";
                }
                // The list is sorted newest 创建时间 first in memory, after the service returns it.
                listBillUpload = HeBeiServices.Instance.HeBei_BillUploadList.GetList(whereStr).OrderByDescending(k=>k.创建时间).ToList() ;
                // A new binding collection is made over the list on each search, so the grid
                // always shows the latest query.
                dgvBillUpload.DataSource = new BindingCollection<HeBei_BillUploadList>(listBillUpload);
                lblBillUpload.Text = string.Format("共计【{0}】条", listBillUpload.Count);
            }
            catch (Exception ex)
            {
                TaskDialog.Show("", eTaskDialogIcon.Stop, "错误", ex.Message, eTaskDialogButton.OkCancel);
            }
        }

        /// <summary>
        /// Sends four groups in a fixed order: in bills, out bills, stock, then PD bills. If any
        /// query or helper throws, the later groups are skipped, the success dialog is not shown
        /// and the error dialog appears instead.
        /// </summary>
        private void btnUpLoadAll_Click(object sender, EventArgs e)
        {
            try
            {
                // These three values come from Load. If any is empty, nothing is queried or sent.
                if (string.IsNullOrEmpty(BaseParams.HeBei_QiYeBH) ||
                    string.IsNullOrEmpty(BaseParams.HeBei_QiYeMC) ||
                    string.IsNullOrEmpty(BaseParams.HeBei_UploadFilePath))
                {
                    TaskDialog.Show("", eTaskDialogIcon.Information, "提示",
                        "企业编码或企业名称或上传文件路径为空，请设置接口！",
                        eTaskDialogButton.OkCancel);
                    return;
                }
                List<HeBei_BillUploadList> list;
                // Selects today's in bills only: RiQi equals today's date, JiZhangBZ is 2, and
                // YeWuBM is one of the same three codes the in-bill tab searches with.
                string whereStr1 = " and t1.RiQi>='" + DateTime.Now.ToString("yyyy-MM-dd") + "' and t1.RiQi <='" + DateTime.Now.ToString("yyyy-MM-dd") + "' and t1.JiZhangBZ=2 and t1.YeWuBM in ('010101','010102','030101')";
                whereStr1 += " and isnull(t4.ShiFouCS,0)=0";
                // The CASE yields '' when 文件名 is null or empty and 已上传 otherwise. Comparing it to
                // '' keeps only rows with no file name yet. For example, a row whose 文件名 is empty
                // passes, and one with any file name is dropped.
                whereStr1 += " and case when isnull(t3.文件名,'')='' then '' else '已上传' end=''";
                list = HeBeiServices.Instance.HeBei_BillUploadList.GetInList(whereStr1);
                // Each helper is called only when its query returned at least one row.
                if (list.Count > 0)
                    inUpload(list);
                // Same filters as the in-bill query, but with the three out business codes the
                // out-bill tab uses.
                string whereStr2 = " and t1.RiQi>='" + DateTime.Now.ToString("yyyy-MM-dd") + "' and t1.RiQi <='" + DateTime.Now.ToString("yyyy-MM-dd") + "' and t1.JiZhangBZ=2 and t1.YeWuBM in ('020201','020202','030201')";
                whereStr2 += " and isnull(t4.ShiFouCS,0)=0";
                whereStr2 += " and case when isnull(t3.文件名,'')='' then '' else '已上传' end=''";
                list = HeBeiServices.Instance.HeBei_BillUploadList.GetOutList(whereStr2);
                if (list.Count > 0)
                    outUpload(list);
                // Stock has no date or upload-state filter, so every row the query returns with
                // ShiFouCS 0 or null is passed on.
                string whereStr3 = " and isnull(t4.ShiFouCS,0)=0";
                listBillStock = HeBeiServices.Instance.HeBei_BillUploadDetail.GetGoodsStockList(whereStr3);
                if (listBillStock.Count > 0)
                    initUpload(listBillStock);
                // Unlike the in and out groups, the PD date range comes from the PD tab's own date
                // pickers, not from today's date.
                string whereStr4 = " and t1.RiQi>='" + dtm_Start4.Value.ToString("yyyy-MM-dd") + "' and t1.RiQi <='" + dtm_End4.Value.ToString("yyyy-MM-dd") + "' and t1.JiZhangBZ=2 and t1.YeWuBM in ('030401','030402')";
                whereStr4 += " and isnull(t4.ShiFouCS,0)=0";
                whereStr4 += " and case when isnull(t3.文件名,'')='' then '' else '已上传' end=''";
                list = HeBeiServices.Instance.HeBei_BillUploadList.GetPDList(whereStr4);
                if (list.Count > 0)
                    pdUpload(list);
                TaskDialog.Show("", eTaskDialogIcon.Accept, "成功",
                       "上传成功！",
                       eTaskDialogButton.OkCancel);
                // Refreshes the first tab so the new upload records appear with the current
                // filters.
                btnSearch_Click(null, null);
            }
            catch (Exception ex)
            {
                TaskDialog.Show("", eTaskDialogIcon.Stop, "错误", ex.Message, eTaskDialogButton.OkCancel);
            }

        }
        /// <summary>
        /// ShowDialog blocks until the dialog closes, and the using block disposes it afterwards.
        /// This method does not reread the ini values into BaseParams.
        /// </summary>
        private void btnJieKouSetting_Click(object sender, EventArgs e)
        {
            try
            {

                using (DlgJieKouSetting dlg = new DlgJieKouSetting())
                {
                    dlg.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                TaskDialog.Show("", eTaskDialogIcon.Stop, "错误", ex.Message, eTaskDialogButton.OkCancel);
            }
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            Close();
        }
        #endregion
        #region 入库管理
        /// <summary>
        /// Selects posted in bills (JiZhangBZ 2) with one of three business codes and ShiFouCS 0 or
        /// null, within the tab's inclusive date range.
        /// </summary>
        private void btnSearch1_Click(object sender, EventArgs e)
        {
            try
            {
                string whereStr = " and t1.RiQi>='" + dtm_Start1.Value.ToString("yyyy-MM-dd") + "' and t1.RiQi <='" +
                                   dtm_End1.Value.ToString("yyyy-MM-dd") + "'" + " and t1.JiZhangBZ=2 and t1.YeWuBM in ('010101','010102','030101')";
                whereStr += " and isnull(t4.ShiFouCS,0)=0";
                // Index 0 shows both states. Index 1 keeps rows with no file name (not uploaded).
                // Index 2 keeps rows the CASE marks 已上传.
                if (cmb_UploadState1.SelectedIndex > 0)
                {
                    if (cmb_UploadState1.SelectedIndex == 1)
                        whereStr += " and case when isnull(t3.文件名,'')='' then '' else '已上传' end=''";
                    else if (cmb_UploadState1.SelectedIndex == 2)
                        whereStr += " and case when isnull(t3.文件名,'')='' then '' else '已上传' end='已上传'";
                }
                if (!string.IsNullOrEmpty(txt_DanHao1.Text))
                {
                    // Matches the order number exactly on t1.DanHao, with quotes doubled as on the
                    // first tab.
                    whereStr += " and t1.DanHao='" + txt_DanHao1.Text.Replace("'", "''") + "'";
                }
                listBillInto = HeBeiServices.Instance.HeBei_BillUploadList.GetInList(whereStr);
                dgvBillInto.DataSource = new BindingCollection<HeBei_BillUploadList>(listBillInto);
                lblBillInto.Text = string.Format("共计【{0}】条", listBillInto.Count);
            }
            catch (Exception ex)
            {
                // From an upload (null sender) the error stops it, so it never runs on the old list.
                if (sender == null) throw;
                TaskDialog.Show("", eTaskDialogIcon.Stop, "错误", ex.Message, eTaskDialogButton.OkCancel);
            }
        }

        #endregion
        #region 出库管理
        /// <summary>
        /// Mirrors the in-bill search but uses the three out business codes, so the two tabs never
        /// list the same business code.
        /// </summary>
        private void btnSearch2_Click(object sender, EventArgs e)
        {
            try
            {
                string whereStr = " and t1.RiQi>='" + dtm_Start2.Value.ToString("yyyy-MM-dd") + "' and t1.RiQi <='" +
                                   dtm_End2.Value.ToString("yyyy-MM-dd") + "'" + " and t1.JiZhangBZ=2 and t1.YeWuBM in ('020201','020202','030201')";
                whereStr += " and isnull(t4.ShiFouCS,0)=0";
                // Same state mapping as the in-bill tab: 0 shows all, 1 shows not uploaded, 2
                // shows uploaded.
                if (cmb_UploadState2.SelectedIndex > 0)
                {
                    if (cmb_UploadState2.SelectedIndex == 1)
                        whereStr += " and case when isnull(t3.文件名,'')='' then '' else '已上传' end=''";
                    else if (cmb_UploadState2.SelectedIndex == 2)
                        whereStr += " and case when isnull(t3.文件名,'')='' then '' else '已上传' end='已上传'";
                }
                if (!string.IsNullOrEmpty(txt_DanHao2.Text))
                {
                    whereStr += " and t1.DanHao='" + txt_DanHao2.Text.Replace("'", "''") + "'";
                }
                listBillOut = HeBeiServices.Instance.HeBei_BillUploadList.GetOutList(whereStr);
                dgvBillOut.DataSource = new BindingCollection<HeBei_BillUploadList>(listBillOut);
                lblBillOut.Text = string.Format("共计【{0}】条", listBillOut.Count);
            }
            catch (Exception ex)
            {
                // From an upload (null sender) the error stops it, so it never runs on the old list.
                if (sender == null) throw;
                TaskDialog.Show("", eTaskDialogIcon.Stop, "错误", ex.Message, eTaskDialogButton.OkCancel);
            }
        }

        #endregion
        #region 库存管理
        /// <summary>
        /// Takes no input from the form. Each press reloads every stock row with ShiFouCS 0 or
        /// null, which is the same set btnUpLoadAll_Click sends.
        /// </summary>
        private void btnSearch3_Click(object sender, EventArgs e)
        {
            try
            {
                string whereStr = " and isnull(t4.ShiFouCS,0)=0";
                listBillStock = HeBeiServices.Instance.HeBei_BillUploadDetail.GetGoodsStockList(whereStr);
                dgvBillStock.DataSource = new BindingCollection<HeBei_BillUploadDetail>(listBillStock);
                lblBillStock.Text = string.Format("共计【{0}】条", listBillStock.Count);
            }
            catch (Exception ex)
            {
                // From an upload (null sender) the error stops it, so it never runs on the old list.
                if (sender == null) throw;
                TaskDialog.Show("", eTaskDialogIcon.Stop, "错误", ex.Message, eTaskDialogButton.OkCancel);
            }
        }

        #endregion
    }
}
