using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;
using DevComponents.Editors.DateTimeAdv;

namespace elteMex
{
    partial class FrmInfoUpload
    {
        /// <summary>
        /// 设计器支持所需的方法：工具条、五个标签页(首页、入库、出库、库存、盘点)及上传选项
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bar1 = new Bar();
            this.btnSearch = new ButtonItem();
            this.btnUpLoadAll = new ButtonItem();
            this.btnUpLoadCancel = new ButtonItem();
            this.btnJieKouSetting = new ButtonItem();
            this.btnExit = new ButtonItem();
            this.chk_IsNoDZUpload = new CheckBoxX();
            this.chk_IsNoInfoGoods = new CheckBoxX();
            this.superTabControl1 = new SuperTabControl();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.btnDetail = new ToolStripMenuItem();
            FlowLayoutPanel optionPanel = new FlowLayoutPanel();
            this.SuspendLayout();

            // bar1
            ToolbarButton(this.btnSearch, "btnSearch", "查询", this.btnSearch_Click);
            ToolbarButton(this.btnUpLoadAll, "btnUpLoadAll", "全部上传", this.btnUpLoadAll_Click);
            ToolbarButton(this.btnUpLoadCancel, "btnUpLoadCancel", "取消上传", this.btnUpLoadCancel_Click);
            ToolbarButton(this.btnJieKouSetting, "btnJieKouSetting", "接口设置", this.btnJieKouSetting_Click);
            ToolbarButton(this.btnExit, "btnExit", "退出", this.btnExit_Click);
            this.bar1.Name = "bar1";
            this.bar1.Items.AddRange(new ToolStripItem[] { this.btnSearch, this.btnUpLoadAll, this.btnUpLoadCancel, this.btnJieKouSetting, this.btnExit });

            // 上传选项
            this.chk_IsNoDZUpload.Name = "chk_IsNoDZUpload";
            this.chk_IsNoDZUpload.Text = "未对照中心品种编码的明细不上传";
            this.chk_IsNoDZUpload.AutoSize = true;
            this.chk_IsNoInfoGoods.Name = "chk_IsNoInfoGoods";
            this.chk_IsNoInfoGoods.Text = "批号、有效期、规格或单位不全的明细不上传";
            this.chk_IsNoInfoGoods.AutoSize = true;
            optionPanel.Dock = DockStyle.Top;
            optionPanel.Height = 28;
            optionPanel.Controls.Add(this.chk_IsNoDZUpload);
            optionPanel.Controls.Add(this.chk_IsNoInfoGoods);

            // 首页
            this.BillUploadTab = new SuperTabItem();
            this.superTabControlPanel9 = new SuperTabControlPanel();
            this.groupPanel3 = new GroupPanel();
            this.dgvBillUpload = new DataGridViewX();
            this.bar5 = new Bar();
            this.lblBillUpload = new LabelItem();
            this.labelX2 = new LabelX();
            this.dtm_Start = new DateTimeInput();
            this.labelX3 = new LabelX();
            this.dtm_End = new DateTimeInput();
            this.labelX23 = new LabelX();
            this.cmb_UploadType = new ComboBoxEx();
            this.comboItem1 = new ComboItem { Text = "全部" };
            this.comboItem4 = new ComboItem { Text = "入库" };
            this.comboItem5 = new ComboItem { Text = "出库" };
            this.comboItem6 = new ComboItem { Text = "库存" };
            this.labelX1 = new LabelX();
            this.txt_DanHao = new TextBoxX();
            BuildTab(this.BillUploadTab, "首页", this.superTabControlPanel9, this.groupPanel3, this.dgvBillUpload, this.bar5, this.lblBillUpload);
            BuildCriteria(this.groupPanel3, this.labelX2, this.dtm_Start, this.labelX3, this.dtm_End, this.labelX23, "类型", this.cmb_UploadType,
                new[] { this.comboItem1, this.comboItem4, this.comboItem5, this.comboItem6 }, this.labelX1, this.txt_DanHao);
            this.btnDetail.Name = "btnDetail";
            this.btnDetail.Text = "查看明细";
            this.btnDetail.Click += new EventHandler(this.btnDetail_Click);
            this.contextMenuStrip1.Items.Add(this.btnDetail);
            this.dgvBillUpload.ContextMenuStrip = this.contextMenuStrip1;

            // 入库
            this.superTabItem1 = new SuperTabItem();
            this.superTabControlPanel1 = new SuperTabControlPanel();
            this.groupPanel1 = new GroupPanel();
            this.dgvBillInto = new DataGridViewX();
            this.bar2 = new Bar();
            this.lblBillInto = new LabelItem();
            this.labelX6 = new LabelX();
            this.dtm_Start1 = new DateTimeInput();
            this.labelX7 = new LabelX();
            this.dtm_End1 = new DateTimeInput();
            this.labelX8 = new LabelX();
            this.cmb_UploadState1 = new ComboBoxEx();
            this.comboItem10 = new ComboItem { Text = "全部" };
            this.comboItem11 = new ComboItem { Text = "未上传" };
            this.comboItem12 = new ComboItem { Text = "已上传" };
            this.labelX10 = new LabelX();
            this.txt_DanHao1 = new TextBoxX();
            this.btnSearch1 = new ButtonX();
            this.btnUpload1 = new ButtonX();
            BuildTab(this.superTabItem1, "入库", this.superTabControlPanel1, this.groupPanel1, this.dgvBillInto, this.bar2, this.lblBillInto);
            BuildCriteria(this.groupPanel1, this.labelX6, this.dtm_Start1, this.labelX7, this.dtm_End1, this.labelX8, "上传状态", this.cmb_UploadState1,
                new[] { this.comboItem10, this.comboItem11, this.comboItem12 }, this.labelX10, this.txt_DanHao1);
            BuildButtons(this.groupPanel1, this.btnSearch1, this.btnSearch1_Click, this.btnUpload1, this.btnUpload1_Click);

            // 出库
            this.superTabItem4 = new SuperTabItem();
            this.superTabControlPanel4 = new SuperTabControlPanel();
            this.groupPanel5 = new GroupPanel();
            this.dgvBillOut = new DataGridViewX();
            this.bar6 = new Bar();
            this.lblBillOut = new LabelItem();
            this.labelX5 = new LabelX();
            this.dtm_Start2 = new DateTimeInput();
            this.labelX9 = new LabelX();
            this.dtm_End2 = new DateTimeInput();
            this.labelX15 = new LabelX();
            this.cmb_UploadState2 = new ComboBoxEx();
            this.comboItem7 = new ComboItem { Text = "全部" };
            this.comboItem8 = new ComboItem { Text = "未上传" };
            this.comboItem9 = new ComboItem { Text = "已上传" };
            this.labelX18 = new LabelX();
            this.txt_DanHao2 = new TextBoxX();
            this.btnSearch2 = new ButtonX();
            this.btnUpload2 = new ButtonX();
            BuildTab(this.superTabItem4, "出库", this.superTabControlPanel4, this.groupPanel5, this.dgvBillOut, this.bar6, this.lblBillOut);
            BuildCriteria(this.groupPanel5, this.labelX5, this.dtm_Start2, this.labelX9, this.dtm_End2, this.labelX15, "上传状态", this.cmb_UploadState2,
                new[] { this.comboItem7, this.comboItem8, this.comboItem9 }, this.labelX18, this.txt_DanHao2);
            BuildButtons(this.groupPanel5, this.btnSearch2, this.btnSearch2_Click, this.btnUpload2, this.btnUpload2_Click);

            // 库存
            this.superTabItem3 = new SuperTabItem();
            this.superTabControlPanel3 = new SuperTabControlPanel();
            this.groupPanel4 = new GroupPanel();
            this.dgvBillStock = new DataGridViewX();
            this.bar4 = new Bar();
            this.lblBillStock = new LabelItem();
            this.btnSearch3 = new ButtonX();
            this.btnUpload3 = new ButtonX();
            BuildTab(this.superTabItem3, "库存", this.superTabControlPanel3, this.groupPanel4, this.dgvBillStock, this.bar4, this.lblBillStock);
            BuildButtons(this.groupPanel4, this.btnSearch3, this.btnSearch3_Click, this.btnUpload3, this.btnUpload3_Click);

            // 盘点
            this.superTabItem2 = new SuperTabItem();
            this.superTabControlPanel5 = new SuperTabControlPanel();
            this.groupPanel6 = new GroupPanel();
            this.dgvBillPD = new DataGridViewX();
            this.bar7 = new Bar();
            this.lblBillPD = new LabelItem();
            this.labelX4 = new LabelX();
            this.dtm_Start4 = new DateTimeInput();
            this.labelX11 = new LabelX();
            this.dtm_End4 = new DateTimeInput();
            this.labelX19 = new LabelX();
            this.cmb_UploadState4 = new ComboBoxEx();
            this.comboItem2 = new ComboItem { Text = "全部" };
            this.comboItem3 = new ComboItem { Text = "未上传" };
            this.comboItem13 = new ComboItem { Text = "已上传" };
            this.labelX20 = new LabelX();
            this.txt_DanHao4 = new TextBoxX();
            this.btnSearch4 = new ButtonX();
            this.btnUpload4 = new ButtonX();
            BuildTab(this.superTabItem2, "盘点", this.superTabControlPanel5, this.groupPanel6, this.dgvBillPD, this.bar7, this.lblBillPD);
            BuildCriteria(this.groupPanel6, this.labelX4, this.dtm_Start4, this.labelX11, this.dtm_End4, this.labelX19, "上传状态", this.cmb_UploadState4,
                new[] { this.comboItem2, this.comboItem3, this.comboItem13 }, this.labelX20, this.txt_DanHao4);
            BuildButtons(this.groupPanel6, this.btnSearch4, this.btnSearch4_Click, this.btnUpload4, this.btnUpload4_Click);

            // superTabControl1
            this.superTabControl1.Name = "superTabControl1";
            this.superTabControl1.Dock = DockStyle.Fill;
            this.superTabControl1.TabPages.AddRange(new TabPage[] { this.BillUploadTab, this.superTabItem1, this.superTabItem4, this.superTabItem3, this.superTabItem2 });

            // FrmInfoUpload
            this.ClientSize = new Size(1100, 650);
            this.Controls.Add(this.superTabControl1);
            this.Controls.Add(optionPanel);
            this.Controls.Add(this.bar1);
            this.Name = "FrmInfoUpload";
            this.Text = "河北药品追溯数据上传";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.FrmInfoUpload_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private static void ToolbarButton(ButtonItem button, string name, string text, EventHandler click)
        {
            button.Name = name;
            button.Text = text;
            button.Click += click;
        }

        /// <summary>
        /// 标签页：上方查询条件，中间表格，下方条数
        /// </summary>
        private static void BuildTab(SuperTabItem tab, string text, SuperTabControlPanel panel, GroupPanel group, DataGridViewX grid, Bar bar, LabelItem label)
        {
            tab.Text = text;
            panel.Dock = DockStyle.Fill;
            group.Dock = DockStyle.Top;
            group.Height = 56;
            group.Text = "查询条件";
            grid.Dock = DockStyle.Fill;
            bar.Dock = DockStyle.Bottom;
            label.Text = "共计【0】条";
            bar.Items.Add(label);
            panel.Controls.Add(grid);
            panel.Controls.Add(group);
            panel.Controls.Add(bar);
            tab.Controls.Add(panel);
        }

        /// <summary>
        /// 查询条件：开始日期、结束日期、下拉选择(第一项为全部)、单号
        /// </summary>
        private static void BuildCriteria(GroupPanel group, LabelX startLabel, DateTimeInput start, LabelX endLabel, DateTimeInput end,
            LabelX comboLabel, string comboText, ComboBoxEx combo, ComboItem[] items, LabelX danHaoLabel, TextBoxX danHao)
        {
            Place(group, startLabel, "开始日期", 8, 70);
            Place(group, start, null, 80, 110);
            Place(group, endLabel, "结束日期", 200, 70);
            Place(group, end, null, 272, 110);
            Place(group, comboLabel, comboText, 392, 64);
            Place(group, combo, null, 458, 90);
            combo.DropDownStyle = ComboBoxStyle.DropDownList;
            combo.Items.AddRange(items);
            combo.SelectedIndex = 0;
            Place(group, danHaoLabel, "单号", 560, 40);
            Place(group, danHao, null, 602, 150);
        }

        private static void BuildButtons(GroupPanel group, ButtonX search, EventHandler searchClick, ButtonX upload, EventHandler uploadClick)
        {
            Place(group, search, "查询", 770, 70);
            search.Click += searchClick;
            Place(group, upload, "上传", 848, 70);
            upload.Click += uploadClick;
        }

        private static void Place(GroupPanel group, Control control, string text, int left, int width)
        {
            if (text != null)
            {
                control.Text = text;
            }
            control.Location = new Point(left, 20);
            control.Width = width;
            group.Controls.Add(control);
        }
    }
}
