namespace ZALLETRA_Client
{
    partial class frmCashToUser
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
            this.txtHistory = new System.Windows.Forms.TextBox();
            this.txtSend = new System.Windows.Forms.TextBox();
            this.cmdSend = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // txtHistory
            // 
            this.txtHistory.Multiline = true;
            this.txtHistory.ReadOnly = true;
            this.txtHistory.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtHistory.Location = new System.Drawing.Point(12, 12);
            this.txtHistory.Name = "txtHistory";
            this.txtHistory.Size = new System.Drawing.Size(336, 200);
            this.txtHistory.TabIndex = 0;
            // 
            // txtSend
            // 
            this.txtSend.Multiline = true;
            this.txtSend.Location = new System.Drawing.Point(12, 218);
            this.txtSend.Name = "txtSend";
            this.txtSend.Size = new System.Drawing.Size(336, 40);
            this.txtSend.TabIndex = 1;
            // 
            // cmdSend
            // 
            this.cmdSend.Location = new System.Drawing.Point(273, 264);
            this.cmdSend.Name = "cmdSend";
            this.cmdSend.Size = new System.Drawing.Size(75, 25);
            this.cmdSend.TabIndex = 2;
            this.cmdSend.Text = "发 送";
            this.cmdSend.UseVisualStyleBackColor = true;
            this.cmdSend.Click += new System.EventHandler(this.cmdSend_Click);
            // 
            // frmCashToUser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(360, 300);
            this.Controls.Add(this.cmdSend);
            this.Controls.Add(this.txtSend);
            this.Controls.Add(this.txtHistory);
            this.Name = "frmCashToUser";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.frmCashToUser_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmCashToUser_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TextBox txtHistory;
        private System.Windows.Forms.TextBox txtSend;
        private System.Windows.Forms.Button cmdSend;
    }
}
