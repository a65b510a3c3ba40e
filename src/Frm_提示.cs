/*
 * Shows a message dialog with a title and text, and reveals an exception's full text when details
 * are requested and an exception is given.
 */
using System;
using System.Windows.Forms;

namespace fenterel
{
    public partial class Frm_提示 : Form
    {
        public Frm_提示(string Content, string Title, Exception ex, bool B_详细)
        {
            InitializeComponent();
            this.Text = Title;
            this.lbl_内容.Text = Content;
            if (B_详细 && ex != null)
            {
                this.txt_详细.Text = ex.ToString();
                this.txt_详细.Visible = true;
                // Enlarges the form by the details box's height to make room for it.
                this.Height += this.txt_详细.Height;
            }
        }
    }
}
