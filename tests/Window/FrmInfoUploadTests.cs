/*
 * Tests FrmInfoUpload by opening the real form on a fresh database filled with the shared
 * catalogue. Before the form is created, a Config.ini section points the upload folder at a
 * per-test folder, and one earlier upload record is seeded. Controls are reached through
 * reflection by their private field names, and Click selects the owning tab before clicking as a
 * user would. TaskDialog.Answer is replaced so messages are collected instead of shown. Uploads
 * are checked by reading the XML files written to the folder and the records saved through
 * HeBeiServices.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using DevComponents.DotNetBar;
using elteMex;
using fensaLio.Models;
using SR.Common;
using Xunit;
using static Tests.fensaLio.Bills;

namespace Tests.Window
{
    /// <summary>Drives FrmInfoUpload through its own controls on stand-in data; TaskDialog messages are collected.</summary>
    public class FrmInfoUploadTests : IDisposable
    {
        /// <summary>
        /// Every element in the upload files is in this namespace. Envelope and Rows both look
        /// elements up through it.
        /// </summary>
        private static readonly XNamespace Ns = "www.hebfdea.com";
        /// <summary>
        /// The folder is deleted and recreated for each test, so Files sees only files written
        /// during that test.
        /// </summary>
        private readonly string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "upload");
        private readonly List<string> messages = new List<string>();
        private readonly FrmInfoUpload form;

        public FrmInfoUploadTests()
        {
            // The catalogue needs the fresh tables, and the bills inserted by each test need the
            // catalogue's warehouses, goods and batches.
            FreshDatabase();
            Catalogue();
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            Directory.CreateDirectory(folder);
            BaseParams.ConfigFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.ini");
            // Written before the form is built because opening the form reads these settings. The
            // upload time 7:30 is read back as 07:30:00.
            File.WriteAllText(BaseParams.ConfigFilePath, "[河北追溯配置]\n企业编号=QY001\n企业名称=测试药房\n上报文件路径=" + folder + "\n每日上传时间=7:30\n");
            // Today's OLD01 record is why the grid opens with one row and the count label starts
            // at 1.
            Row("HeBei_BillUploadList", "单号", "OLD01", "日期", Today, "消息类型", "out", "文件名", "k_out_0.xml", "创建时间", Today + " 07:00:00");
            // With Answer set, no dialog blocks the test. Dispose sets it back to null.
            TaskDialog.Answer = (header, text) => messages.Add(text);
            form = new FrmInfoUpload();
        }

        public void Dispose()
        {
            form.Dispose();
            TaskDialog.Answer = null;
        }

        private T Get<T>(string field)
        {
            // Reads a private instance field by name. If the field is renamed, GetField returns
            // null and the call fails with a NullReferenceException.
            return (T)typeof(FrmInfoUpload).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        private void Open()
        {
            form.Show();
            // DoEvents lets the form's load work run before anything is asserted.
            Application.DoEvents();
        }

        /// <summary>Selects the tab that holds the control, as a user would, then clicks it.</summary>
        private void Click(string field)
        {
            object control = Get<object>(field);
            var item = control as ToolStripItem;
            if (item != null)
            {
                // Tool strip items are clicked directly, whatever tab is showing.
                item.PerformClick();
                return;
            }
            // Button.PerformClick raises Click only when the button can be selected, so the tab
            // that holds it is selected first.
            var button = (Button)control;
            Control page = button;
            while (!(page is TabPage)) page = page.Parent;
            ((TabControl)page.Parent).SelectedTab = (TabPage)page;
            Application.DoEvents();
            button.PerformClick();
        }

        /// <summary>Acts on the modal dialog of type TForm once it shows, then closes it.</summary>
        private void OnDialog<TForm>(Action<TForm> act) where TForm : Form
        {
            // The Windows Forms timer ticks on the UI thread, which keeps running inside the modal
            // dialog's loop. So this code finds the dialog while the Click that opened it is still
            // blocked.
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                TForm dialog = Application.OpenForms.OfType<TForm>().FirstOrDefault();
                // Ticks are skipped until the dialog exists and is visible.
                if (dialog == null || !dialog.Visible) return;
                timer.Stop();
                act(dialog);
                // Closing the dialog ends ShowDialog so the blocked Click returns. It is skipped
                // when the action already closed the dialog, for example through its save button.
                if (dialog.Visible) dialog.Close();
            };
            timer.Start();
        }

        private List<XElement> Files(string prefix)
        {
            // The prefix selects a file kind by name, such as `k_in_`, `k_out_` or `k_init_`.
            return Directory.GetFiles(folder, prefix + "*.xml").Select(f => XElement.Load(f)).ToList();
        }

        private static string Envelope(XElement file, string name)
        {
            return (string)file.Descendants(Ns + name).First();
        }

        private static List<XElement> Rows(XElement file)
        {
            return file.Descendants(Ns + "ROWINFO").ToList();
        }

        private static void InLine(string danHao, int line, string batchId, string piHao)
        {
            // Batch R2 gets goods G2, which has no mapping. Every other line gets G1, which maps
            // to K0001.
            Row("Bill_IntoWarehouseDetail", "DanHao", danHao, "HangHao", line, "ShangPinBM", batchId == "R2" ? "G2" : "G1", "TongYongMC", "药品", "GuiGe", "0.25g*24粒",
                "DanWei", "盒", "PiHao", piHao, "YouXiaoQ", "2027-06-30", "ShuLiang", 5);
        }

        [Fact]
        public void OpeningReadsSettingsAndListsTodaysRecords()
        {
            Open();
            // The upload time is normalised to hh:mm:ss when it is read.
            Assert.Equal(new[] { "QY001", "测试药房", folder, "07:30:00" }, new[] { BaseParams.HeBei_QiYeBH, BaseParams.HeBei_QiYeMC, BaseParams.HeBei_UploadFilePath, BaseParams.HeBei_UploadTime });
            Assert.Equal("OLD01", Get<DataGridView>("dgvBillUpload").Rows[0].Cells["单号"].Value);
            Assert.Equal("共计【1】条", Get<LabelItem>("lblBillUpload").Text);
        }

        [Fact]
        public void HomeSearchFiltersByDateTypeAndBillNumber()
        {
            string yesterday = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            Row("HeBei_BillUploadList", "单号", "RK001", "日期", Today, "消息类型", "in", "文件名", "k_in_0.xml");
            Row("HeBei_BillUploadList", "单号", "RK000", "日期", yesterday, "消息类型", "in", "文件名", "k_in_1.xml");
            Open();
            Assert.Equal("共计【2】条", Get<LabelItem>("lblBillUpload").Text);

            // Widening the dates to yesterday with the type at index 1 still counts two records,
            // so the type filters out one of the three. The bill number then narrows the grid to
            // RK000 alone.
            Get<ComboBox>("cmb_UploadType").SelectedIndex = 1;
            Get<DateTimePicker>("dtm_Start").Value = DateTime.Now.AddDays(-1);
            Click("btnSearch");
            Assert.Equal("共计【2】条", Get<LabelItem>("lblBillUpload").Text);
            Get<TextBox>("txt_DanHao").Text = "RK000";
            Click("btnSearch");
            Assert.Equal("RK000", Get<DataGridView>("dgvBillUpload").Rows.Cast<DataGridViewRow>().Single().Cells["单号"].Value);
        }

        [Fact]
        public void HeaderClickSortsTheGridAndASecondClickReverses()
        {
            Row("HeBei_BillUploadList", "单号", "RK002", "日期", Today, "消息类型", "in", "文件名", "k_in_0.xml", "创建时间", Today + " 08:00:00");
            Row("HeBei_BillUploadList", "单号", "CK001", "日期", Today, "消息类型", "out", "文件名", "k_out_1.xml", "创建时间", Today + " 09:00:00");
            Open();
            DataGridView grid = Get<DataGridView>("dgvBillUpload");
            // The protected OnColumnHeaderMouseClick is called through reflection. Row index -1
            // marks a header click on the 单号 column.
            MethodInfo headerClick = typeof(DataGridView).GetMethod("OnColumnHeaderMouseClick", BindingFlags.NonPublic | BindingFlags.Instance);
            var click = new DataGridViewCellMouseEventArgs(grid.Columns["单号"].Index, -1, 5, 5, new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));

            headerClick.Invoke(grid, new object[] { click });
            // The first click sorts ascending and the second reverses the order.
            Assert.Equal(new[] { "CK001", "OLD01", "RK002" }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["单号"].Value));
            headerClick.Invoke(grid, new object[] { click });
            Assert.Equal(new[] { "RK002", "OLD01", "CK001" }, grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["单号"].Value));
        }

        [Fact]
        public void StockInAndOutUploadWriteFilesAndRecords()
        {
            // Sets up an in bill with one mapped line, and an out bill whose line uses batch R1
            // and is marked for an ID card.
            Bill("RK001", "010101", "W1", "C1");
            InLine("RK001", 1, "R1", "B001");
            Bill("CK001", "020201", "W1", null);
            Row("Bill_OutWarehouseDetail", "DanHao", "CK001", "HangHao", 1, "RuKuID", "R1", "ShuLiang", 2, "ShiFouSFDJ", 1);
            Row("Bill_OutWarehouseIdCard", "DanHao", "CK001", "HangHao", 1, "ShenFenZH", "130102199001011234");
            Open();

            Click("btnUpload1");
            XElement inFile = Files("k_in_").Single();
            Assert.Equal(new[] { "QY001", "测试药房", "in" }, new[] { Envelope(inFile, "SENDER_ID"), Envelope(inFile, "SENDERNAME"), Envelope(inFile, "MESSAGE_TYPE") });
            // The row values trace back to the setup. K0001 comes from the goods mapping and B001
            // from the line. The expiry gets a midnight time, FPH is the bill number, and 130100
            // comes from customer C1's area mapping. BILL_TYPE 1 marks a stock-in.
            Assert.Equal(new[] { "K0001", "B001", "2027-06-30 00:00:00", "RK001", "130100", "1" },
                new[] { "I_ITEM_CODE", "YPPH", "VDATE", "FPH", "MERA_CODE", "BILL_TYPE" }.Select(n => (string)Rows(inFile)[0].Element(Ns + n)));
            Assert.Equal("已上传", Get<List<HeBei_BillUploadList>>("listBillInto").Single().上传状态);

            // The second number box limits the out upload to CK001.
            Get<TextBox>("txt_DanHao2").Text = "CK001";
            Click("btnUpload2");
            XElement outFile = Files("k_out_").Single();
            // The line's ID card number is carried in I_MER_CODE.
            Assert.Equal("130102199001011234", (string)Rows(outFile)[0].Element(Ns + "I_MER_CODE"));
            Assert.Equal("已上传", Get<List<HeBei_BillUploadList>>("listBillOut").Single().上传状态);
            // Each uploaded bill saved one detail record.
            Assert.Equal(2, HeBeiServices.Instance.HeBei_BillUploadDetail.GetList("").Count);
            Assert.Equal(new[] { "上传成功！", "上传成功！" }, messages);
        }

        [Fact]
        public void StockUploadSendsThisMonthsStock()
        {
            // Ten in and four out leaves 6 in stock, which is the NUM sent.
            Row("Bill_StockList", "RiQi", Today, "JiGouBM", "01", "BenFangCK", "W1", "RuKuID", "R1", "RuKuSL", 10, "ChuKuSL", 4);
            Open();
            Click("btnUpload3");

            XElement file = Files("k_init_").Single();
            Assert.Equal("init", Envelope(file, "MESSAGE_TYPE"));
            Assert.Equal(6m, (decimal)Rows(file).Single().Element(Ns + "NUM"));
            Assert.Equal("库存", HeBeiServices.Instance.HeBei_BillUploadList.GetList(" and 消息类型='init'").Single().业务类型);
        }

        [Fact]
        public void StocktakingSplitsIntoAnInAndAnOutFile()
        {
            // A stocktaking bill with one gain and one loss line is split in two. The gain goes in
            // an in file with BILL_TYPE 4, and the loss goes as 3 in an out file with BILL_TYPE 5.
            // The second record is saved under PD001_1.
            Bill("PD001", "030401", "W1", null);
            Row("Bill_PanDianDetail", "DanHao", "PD001", "HangHao", 1, "RuKuID", "R1", "ShuLiang", 2);
            Row("Bill_PanDianDetail", "DanHao", "PD001", "HangHao", 2, "RuKuID", "R1", "ShuLiang", -3);
            Open();
            Get<CheckBox>("chk_IsNoDZUpload").Checked = true;
            Click("btnUpload4");

            XElement inRow = Rows(Files("k_in_").Single()).Single(), outRow = Rows(Files("k_out_").Single()).Single();
            Assert.Equal(new[] { "2", "4", "PD001" }, new[] { (string)inRow.Element(Ns + "NUM"), (string)inRow.Element(Ns + "BILL_TYPE"), (string)inRow.Element(Ns + "FPH") });
            Assert.Equal(new[] { "3", "5" }, new[] { (string)outRow.Element(Ns + "NUM"), (string)outRow.Element(Ns + "BILL_TYPE") });
            Assert.Equal(new[] { "PD001", "PD001_1" }, HeBeiServices.Instance.HeBei_BillUploadList.GetList(" and 单号 like 'PD%' order by 单号").Select(b => b.单号));
            Assert.Equal("已上传", Get<List<HeBei_BillUploadList>>("listBillPD").Single().上传状态);
        }

        [Fact]
        public void StocktakingLinesCarryTheirTypeWithOrWithoutTheFilter()
        {
            Bill("PD002", "030401", "W1", null);
            Row("Bill_PanDianDetail", "DanHao", "PD002", "HangHao", 1, "RuKuID", "R1", "ShuLiang", 2);
            Row("Bill_PanDianDetail", "DanHao", "PD002", "HangHao", 2, "RuKuID", "R1", "ShuLiang", -3);
            Bill("PD003", "030402", "W1", null);
            Row("Bill_PanDianDetail", "DanHao", "PD003", "HangHao", 1, "RuKuID", "R1", "ShuLiang", -1);
            Open();
            Click("btnUpload4");

            // Flattens every row of every `k_` file into "type FPH NUM BILL_TYPE". The list is
            // sorted so the result does not depend on file order.
            Func<string[]> sent = () => Files("k_").SelectMany(f => Rows(f).Select(r => Envelope(f, "MESSAGE_TYPE") + " " + string.Join(" ", new[] { "FPH", "NUM", "BILL_TYPE" }.Select(n => (string)r.Element(Ns + n))))).OrderBy(x => x).ToArray();
            // Without the filter, PD002 splits into both files, while PD003 has only a loss and so
            // sends only an out row.
            Assert.Equal(new[] { "in PD002 2 4", "out PD002 3 5", "out PD003 1 5" }, sent());

            // Its in line is dropped by the filter (G2 is not mapped); its out line still goes up, under the bill's own number.
            Bill("PD004", "030401", "W1", null);
            Row("Bill_PanDianDetail", "DanHao", "PD004", "HangHao", 1, "RuKuID", "R2", "ShuLiang", 2);
            Row("Bill_PanDianDetail", "DanHao", "PD004", "HangHao", 2, "RuKuID", "R1", "ShuLiang", -3);
            Get<CheckBox>("chk_IsNoDZUpload").Checked = true;
            Click("btnUpload4");
            // Contains is used because the files from the earlier upload are still in the folder.
            Assert.Contains("out PD004 3 5", sent());
            Assert.Equal("已上传", Get<List<HeBei_BillUploadList>>("listBillPD").Single(b => b.单号 == "PD004").上传状态);
        }

        [Fact]
        public void CheckBoxesDecideWhichLinesGoUp()
        {
            Bill("RK001", "010101", "W1", "C1");
            InLine("RK001", 1, "R1", "B001");
            InLine("RK001", 2, "R2", "B002");
            InLine("RK001", 3, "R1", null);
            Open();

            Click("btnUpload1");
            Assert.Contains("行号【2】", messages.Last());
            Assert.Contains("未对照，不能上传", messages.Last());
            Get<CheckBox>("chk_IsNoDZUpload").Checked = true;
            Click("btnUpload1");
            Assert.Contains("批号为空", messages.Last());
            Assert.Empty(Files("k_in_"));

            Get<CheckBox>("chk_IsNoInfoGoods").Checked = true;
            Click("btnUpload1");
            Assert.Equal("1", (string)Rows(Files("k_in_").Single()).Single().Element(Ns + "BILL_TYPE"));
            Assert.Equal(1, HeBeiServices.Instance.HeBei_BillUploadDetail.GetList(" and 单号='RK001'").Single().行号);
        }

        [Fact]
        public void UploadAllAndTheMissingSettingRefusal()
        {
            Bill("RK001", "010101", "W1", "C1");
            InLine("RK001", 1, "R1", "B001");
            Bill("PD001", "030401", "W1", null);
            Row("Bill_PanDianDetail", "DanHao", "PD001", "HangHao", 1, "RuKuID", "R1", "ShuLiang", -1);
            Row("Bill_StockList", "RiQi", Today, "JiGouBM", "01", "BenFangCK", "W1", "RuKuID", "R1", "RuKuSL", 3, "ChuKuSL", 0);
            Open();
            // Upload all sends the in bill, the stock and the loss-only stocktaking. The grid then
            // counts OLD01 plus three new records.
            Click("btnUpLoadAll");
            Assert.Equal("上传成功！", messages.Last());
            // Cuts each file name at its second underscore; the search starts at index 2 to skip
            // the first one. For example "k_init_..." gives "k_init_".
            Assert.Equal(new[] { "k_in_", "k_init_", "k_out_" }, Directory.GetFiles(folder).Select(f => Path.GetFileName(f).Substring(0, Path.GetFileName(f).IndexOf('_', 2) + 1)).OrderBy(n => n));
            Assert.Equal("共计【4】条", Get<LabelItem>("lblBillUpload").Text);

            // With the path emptied, each of the five buttons refuses with the settings message.
            BaseParams.HeBei_UploadFilePath = "";
            messages.Clear();
            foreach (string button in new[] { "btnUpLoadAll", "btnUpload1", "btnUpload2", "btnUpload3", "btnUpload4" }) Click(button);
            Assert.Equal(5, messages.Count(m => m.Contains("请设置接口")));
        }

        [Fact]
        public void DetailShowsTheSelectedRecordsLines()
        {
            Open();
            // With no cell selected, the detail button refuses.
            Get<DataGridView>("dgvBillUpload").CurrentCell = null;
            Click("btnDetail");
            Assert.Equal("请选中需要查看的单据！", messages.Last());

            Bill("RK001", "010101", "W1", "C1");
            InLine("RK001", 1, "R1", "B001");
            // Both lines use batch R1 but carry different batch numbers. The dialog shows each
            // line's own number, B001 and B003, with business code 010101.
            InLine("RK001", 2, "R1", "B003");
            Click("btnUpload1");
            // The search refreshes the grid so that it holds the new RK001 record.
            Click("btnSearch");
            DataGridView grid = Get<DataGridView>("dgvBillUpload");
            grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["单号"].Value == "RK001").Cells["单号"];
            var shown = new List<string>();
            // The dialog handler is armed before the click, because btnDetail opens the dialog
            // modally.
            OnDialog<DlgInfoUploadDetail>(dialog => shown.AddRange(dialog.Controls.OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>().Select(r => r.Cells["生产批号"].Value + "/" + r.Cells["业务编码"].Value)));
            Click("btnDetail");
            Assert.Equal(new[] { "B001/010101", "B003/010101" }, shown);
        }

        [Fact]
        public void CancelLetsTheBillBeUploadedAgain()
        {
            Bill("RK001", "010101", "W1", "C1");
            InLine("RK001", 1, "R1", "B001");
            Open();
            Click("btnUpload1");
            Click("btnSearch");
            DataGridView grid = Get<DataGridView>("dgvBillUpload");
            grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().Single(r => (string)r.Cells["单号"].Value == "RK001").Cells[0];
            // Cancelling removes the record and its details, so the same bill can be uploaded
            // again.
            Click("btnUpLoadCancel");
            Assert.Empty(HeBeiServices.Instance.HeBei_BillUploadList.GetList(" and 单号='RK001'"));
            Assert.Empty(HeBeiServices.Instance.HeBei_BillUploadDetail.GetList(""));

            Click("btnUpload1");
            Assert.Single(HeBeiServices.Instance.HeBei_BillUploadList.GetList(" and 单号='RK001'"));
        }

        [Fact]
        public void InterfaceSettingsAreSavedAndUsedByTheNextUpload()
        {
            Bill("RK001", "010101", "W1", "C1");
            InLine("RK001", 1, "R1", "B001");
            string newFolder = Path.Combine(folder, "new");
            Directory.CreateDirectory(newFolder);
            Open();
            OnDialog<DlgJieKouSetting>(dialog =>
            {
                // Boxes are picked by their order in Controls. The assertions below show that box
                // 0 is saved as 企业编号 and that box 2 becomes the upload folder.
                var boxes = dialog.Controls.OfType<TextBox>().ToList();
                boxes[0].Text = "QY002";
                boxes[2].Text = newFolder;
                dialog.Controls.OfType<Button>().First(b => b.Text == "保存").PerformClick();
            });
            Click("btnJieKouSetting");

            Assert.Equal("QY002", new IniFiles(BaseParams.ConfigFilePath).IniReadValue("河北追溯配置", "企业编号"));
            // A value left untouched in the dialog is saved unchanged.
            Assert.Equal("测试药房", new IniFiles(BaseParams.ConfigFilePath).IniReadValue("河北追溯配置", "企业名称"));
            Click("btnUpload1");
            // The next upload goes to the new folder and carries the new sender id.
            Assert.Equal("QY002", Envelope(XElement.Load(Directory.GetFiles(newFolder).Single()), "SENDER_ID"));
        }

        [Fact]
        public void ExitClosesTheWindow()
        {
            Open();
            Click("btnExit");
            // Exiting disposes the form; Dispose calling it again afterwards is harmless.
            Assert.True(form.IsDisposed);
        }
    }
}
