namespace fenterel
{
    partial class Frm_提示
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.lbl_内容 = new System.Windows.Forms.Label();
            this.txt_详细 = new System.Windows.Forms.TextBox();
            this.pnl_按钮 = new System.Windows.Forms.Panel();
            this.btn_确定 = new System.Windows.Forms.Button();
            this.btn_取消 = new System.Windows.Forms.Button();
            this.pnl_按钮.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbl_内容
            // 
            this.lbl_内容.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbl_内容.Name = "lbl_内容";
            this.lbl_内容.Padding = new System.Windows.Forms.Padding(12);
            this.lbl_内容.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txt_详细
            // 
            this.txt_详细.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.txt_详细.Height = 160;
            this.txt_详细.Multiline = true;
            this.txt_详细.Name = "txt_详细";
            this.txt_详细.ReadOnly = true;
            this.txt_详细.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txt_详细.Visible = false;
            // 
            // pnl_按钮
            // 
            this.pnl_按钮.Controls.Add(this.btn_确定);
            this.pnl_按钮.Controls.Add(this.btn_取消);
            this.pnl_按钮.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnl_按钮.Height = 50;
            this.pnl_按钮.Name = "pnl_按钮";
            // 
            // btn_确定
            // 
            this.btn_确定.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btn_确定.Location = new System.Drawing.Point(110, 10);
            this.btn_确定.Name = "btn_确定";
            this.btn_确定.Size = new System.Drawing.Size(90, 30);
            this.btn_确定.Text = "确定";
            // 
            // btn_取消
            // 
            this.btn_取消.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btn_取消.Location = new System.Drawing.Point(220, 10);
            this.btn_取消.Name = "btn_取消";
            this.btn_取消.Size = new System.Drawing.Size(90, 30);
            this.btn_取消.Text = "取消";
            // 
            // Frm_提示
            // 
            this.AcceptButton = this.btn_确定;
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btn_取消;
            this.ClientSize = new System.Drawing.Size(420, 180);
            this.Controls.Add(this.lbl_内容);
            this.Controls.Add(this.txt_详细);
            this.Controls.Add(this.pnl_按钮);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Frm_提示";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.pnl_按钮.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Label lbl_内容;
        private System.Windows.Forms.TextBox txt_详细;
        private System.Windows.Forms.Panel pnl_按钮;
        private System.Windows.Forms.Button btn_确定;
        private System.Windows.Forms.Button btn_取消;
    }
}
