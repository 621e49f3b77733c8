namespace ZALLETRA_Client
{
    partial class frmMessage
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

        private void InitializeComponent()
        {
            this.laMess = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // laMess
            // 
            this.laMess.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.laMess.Location = new System.Drawing.Point(12, 12);
            this.laMess.Name = "laMess";
            this.laMess.Size = new System.Drawing.Size(276, 36);
            this.laMess.TabIndex = 0;
            // 
            // frmMessage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 60);
            this.Controls.Add(this.laMess);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.Text = "请稍候";
            this.Name = "frmMessage";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label laMess;
    }
}
