/*
 * Shows the modal prompt form Frm_提示 with a title, message and optional exception details, and
 * returns true only when it closes with OK. The three overloads differ only in the title (fixed or
 * given) and the owner (Program.frmMain or a given form). Each one sets TopMost before the form is
 * shown.
 */
using System;
using System.Windows.Forms;

namespace fenterel
{
    internal class MsgBox
    {
  
        public static bool Show(string Content, Exception ex = null, bool B_详细 = false, bool topmost = false)
        {
            bool bl = false;
            Frm_提示 f = new Frm_提示(Content, "云点菜系统", ex, B_详细);
            f.TopMost = topmost;
            try
            {
                // If setting the owner throws, the error is swallowed and the dialog still opens,
                // without an owner.
                f.Owner = Program.frmMain;
            }
            catch (Exception)
            {


            }
            // Any other result, such as closing the window with its close button, gives false.
            if (f.ShowDialog() == DialogResult.OK)
            {
                bl = true;
            }
            return bl;

        }
        public static bool Show(string Title, string Content, Exception ex = null, bool B_详细 = false, bool topmost = false)
        {
            bool bl = false;
            Frm_提示 f = new Frm_提示(Content, Title, ex, B_详细);
            f.TopMost = topmost;
            try
            {
                f.Owner = Program.frmMain;
            }
            catch (Exception)
            {


            }
            if (f.ShowDialog() == DialogResult.OK)
            {
                bl = true;
            }
            return bl;

        }
        public static bool Show(Form Owner, string Title, string Content, Exception ex = null, bool B_详细 = false, bool topmost = false)
        {

            bool bl = false;
            Frm_提示 f = new Frm_提示(Content, Title, ex, B_详细);
            f.TopMost = topmost;
            try
            {
                f.Owner = Owner;
            }
            catch (Exception)
            {


            }
            if (f.ShowDialog() == DialogResult.OK)
            {
                bl = true;
            }
            return bl;

        }




    }

}
