using System;
using System.IO;
using System.Windows.Forms;
using SR.Common;

namespace elteMex
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            BaseParams.ConfigFilePath = Path.Combine(Application.StartupPath, "Config.ini");
            // The sign-in screen is not part of this program; its plain stand-in is the operating-system account.
            BaseParams.UserCode = Environment.UserName;
            BaseParams.Name = Environment.UserName;
            Application.Run(new FrmInfoUpload());
        }
    }
}
