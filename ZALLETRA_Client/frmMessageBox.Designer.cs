namespace ZALLETRA_Client
{
    partial class frmMessageBox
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
            this.cmdYes = new System.Windows.Forms.Button();
            this.cmdNo = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // laMess
            // 
            this.laMess.Location = new System.Drawing.Point(12, 12);
            this.laMess.Name = "laMess";
            this.laMess.Size = new System.Drawing.Size(296, 70);
            this.laMess.TabIndex = 0;
            // 
            // cmdYes
            // 
            this.cmdYes.Location = new System.Drawing.Point(152, 92);
            this.cmdYes.Name = "cmdYes";
            this.cmdYes.Size = new System.Drawing.Size(75, 25);
            this.cmdYes.TabIndex = 1;
            this.cmdYes.Text = "是";
            this.cmdYes.UseVisualStyleBackColor = true;
            this.cmdYes.Click += new System.EventHandler(this.cmdYes_Click);
            // 
            // cmdNo
            // 
            this.cmdNo.Location = new System.Drawing.Point(233, 92);
            this.cmdNo.Name = "cmdNo";
            this.cmdNo.Size = new System.Drawing.Size(75, 25);
            this.cmdNo.TabIndex = 2;
            this.cmdNo.Text = "否";
            this.cmdNo.UseVisualStyleBackColor = true;
            this.cmdNo.Click += new System.EventHandler(this.cmdNo_Click);
            // 
            // frmMessageBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(320, 130);
            this.Controls.Add(this.cmdNo);
            this.Controls.Add(this.cmdYes);
            this.Controls.Add(this.laMess);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.AcceptButton = this.cmdYes;
            this.CancelButton = this.cmdNo;
            this.Name = "frmMessageBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.frmMessageBox_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label laMess;
        private System.Windows.Forms.Button cmdYes;
        private System.Windows.Forms.Button cmdNo;
    }
}
