/*
 * Entry point: creates Cls_网络检测, then runs a frm_Main kept in the static frmMain as the main form.
 */
using System;
using System.Windows.Forms;

namespace fenterel
{
    static class Program
    {
        public static frm_Main frmMain = null;

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must come before any window is created, or it throws.
            Application.SetCompatibleTextRenderingDefault(false);
            //监测网卡变化
            new Cls_网络检测();
            frmMain = new frm_Main();
            Application.Run(frmMain);
        }
    }
}
