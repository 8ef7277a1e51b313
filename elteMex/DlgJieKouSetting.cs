/*
 * Dialog for four settings in the 河北追溯配置 section of the configuration file. On load it fills the
 * text boxes from the file. Save writes the values back, copies them into the BaseParams statics
 * that the rest of the program reads, and closes with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using SR.Common;

namespace elteMex
{
    /// <summary>
    /// 接口设置：编辑配置文件中「河北追溯配置」的企业编号、企业名称、上报文件路径与每日上传时间
    /// </summary>
    public partial class DlgJieKouSetting : Form
    {
        private const string Section = "河北追溯配置";
        private TextBoxX txt_QiYeBH;
        private TextBoxX txt_QiYeMC;
        private TextBoxX txt_UploadFilePath;
        private TextBoxX txt_UploadTime;
        private ButtonX btnSave;
        private ButtonX btnCancel;

        /// <summary>
        /// Bound to BaseParams.ConfigFilePath when the form is constructed. Each read or write
        /// below reopens that file.
        /// </summary>
        IniFiles ini = new IniFiles(BaseParams.ConfigFilePath);

        public DlgJieKouSetting()
        {
            InitializeComponent();
        }

        private void DlgJieKouSetting_Load(object sender, EventArgs e)
        {
            txt_QiYeBH.Text = ini.IniReadValue(Section, "企业编号");
            txt_QiYeMC.Text = ini.IniReadValue(Section, "企业名称");
            txt_UploadFilePath.Text = ini.IniReadValue(Section, "上报文件路径");
            txt_UploadTime.Text = ini.IniReadValue(Section, "每日上传时间");
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Each call rewrites the whole file. If one call throws, keys already written stay
                // written, BaseParams is left unchanged, and the error is shown while the dialog
                // stays open.
                ini.IniWriteValue(Section, "企业编号", txt_QiYeBH.Text);
                ini.IniWriteValue(Section, "企业名称", txt_QiYeMC.Text);
                ini.IniWriteValue(Section, "上报文件路径", txt_UploadFilePath.Text);
                ini.IniWriteValue(Section, "每日上传时间", txt_UploadTime.Text);
                BaseParams.HeBei_QiYeBH = txt_QiYeBH.Text;
                BaseParams.HeBei_QiYeMC = txt_QiYeMC.Text;
                BaseParams.HeBei_UploadFilePath = txt_UploadFilePath.Text;
                try
                {
                    // Only the in-memory time is normalized: "9:30" becomes "09:30:00". Unparsable
                    // text such as "abc" falls back to 18:00:00, but the file keeps "abc".
                    BaseParams.HeBei_UploadTime = Convert.ToDateTime(txt_UploadTime.Text).ToString("HH:mm:ss");
                }
                catch (Exception)
                {
                    BaseParams.HeBei_UploadTime = "18:00:00";
                }
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                TaskDialog.Show("", eTaskDialogIcon.Stop, "错误", ex.Message, eTaskDialogButton.Ok);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.txt_QiYeBH = new TextBoxX();
            this.txt_QiYeMC = new TextBoxX();
            this.txt_UploadFilePath = new TextBoxX();
            this.txt_UploadTime = new TextBoxX();
            this.btnSave = new ButtonX();
            this.btnCancel = new ButtonX();
            this.SuspendLayout();
            string[] captions = { "企业编号", "企业名称", "上报文件路径", "每日上传时间" };
            TextBoxX[] boxes = { this.txt_QiYeBH, this.txt_QiYeMC, this.txt_UploadFilePath, this.txt_UploadTime };
            for (int i = 0; i < boxes.Length; i++)
            {
                this.Controls.Add(new LabelX { Text = captions[i], Location = new Point(16, 20 + 34 * i), Width = 100 });
                boxes[i].Location = new Point(120, 18 + 34 * i);
                boxes[i].Width = 300;
                this.Controls.Add(boxes[i]);
            }
            this.btnSave.Text = "保存";
            this.btnSave.Location = new Point(250, 160);
            this.btnSave.Click += new EventHandler(this.btnSave_Click);
            this.btnCancel.Text = "取消";
            this.btnCancel.Location = new Point(345, 160);
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(this.btnCancel);
            this.ClientSize = new Size(440, 200);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "接口设置";
            this.Load += new EventHandler(this.DlgJieKouSetting_Load);
            this.ResumeLayout(false);
        }
    }
}
