namespace ZALLETRA_Client
{
    partial class frmTalking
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
            this.laInfo = new System.Windows.Forms.Label();
            this.txtHistory = new System.Windows.Forms.TextBox();
            this.lstUsers = new System.Windows.Forms.ListBox();
            this.pnlFiles = new System.Windows.Forms.FlowLayoutPanel();
            this.txtSend = new System.Windows.Forms.TextBox();
            this.cmdSendAll = new System.Windows.Forms.Button();
            this.cmdSendOne = new System.Windows.Forms.Button();
            this.cmdFile = new System.Windows.Forms.Button();
            this.cmdPublic = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // laInfo
            // 
            this.laInfo.Location = new System.Drawing.Point(12, 9);
            this.laInfo.Name = "laInfo";
            this.laInfo.Size = new System.Drawing.Size(496, 30);
            this.laInfo.TabIndex = 0;
            // 
            // txtHistory
            // 
            this.txtHistory.Multiline = true;
            this.txtHistory.ReadOnly = true;
            this.txtHistory.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtHistory.Location = new System.Drawing.Point(12, 42);
            this.txtHistory.Name = "txtHistory";
            this.txtHistory.Size = new System.Drawing.Size(360, 210);
            this.txtHistory.TabIndex = 1;
            // 
            // lstUsers
            // 
            this.lstUsers.FormattingEnabled = true;
            this.lstUsers.Location = new System.Drawing.Point(378, 42);
            this.lstUsers.Name = "lstUsers";
            this.lstUsers.Size = new System.Drawing.Size(130, 210);
            this.lstUsers.TabIndex = 2;
            // 
            // pnlFiles
            // 
            this.pnlFiles.AutoScroll = true;
            this.pnlFiles.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pnlFiles.Location = new System.Drawing.Point(12, 258);
            this.pnlFiles.Name = "pnlFiles";
            this.pnlFiles.Size = new System.Drawing.Size(496, 40);
            this.pnlFiles.TabIndex = 3;
            // 
            // txtSend
            // 
            this.txtSend.Multiline = true;
            this.txtSend.Location = new System.Drawing.Point(12, 304);
            this.txtSend.Name = "txtSend";
            this.txtSend.Size = new System.Drawing.Size(496, 50);
            this.txtSend.TabIndex = 4;
            // 
            // cmdSendAll
            // 
            this.cmdSendAll.Location = new System.Drawing.Point(271, 362);
            this.cmdSendAll.Name = "cmdSendAll";
            this.cmdSendAll.Size = new System.Drawing.Size(75, 25);
            this.cmdSendAll.TabIndex = 5;
            this.cmdSendAll.Text = "发给大家";
            this.cmdSendAll.UseVisualStyleBackColor = true;
            this.cmdSendAll.Click += new System.EventHandler(this.cmdSendAll_Click);
            // 
            // cmdSendOne
            // 
            this.cmdSendOne.Location = new System.Drawing.Point(352, 362);
            this.cmdSendOne.Name = "cmdSendOne";
            this.cmdSendOne.Size = new System.Drawing.Size(75, 25);
            this.cmdSendOne.TabIndex = 6;
            this.cmdSendOne.Text = "发给选中";
            this.cmdSendOne.UseVisualStyleBackColor = true;
            this.cmdSendOne.Click += new System.EventHandler(this.cmdSendOne_Click);
            // 
            // cmdFile
            // 
            this.cmdFile.Location = new System.Drawing.Point(433, 362);
            this.cmdFile.Name = "cmdFile";
            this.cmdFile.Size = new System.Drawing.Size(75, 25);
            this.cmdFile.TabIndex = 7;
            this.cmdFile.Text = "发送文件";
            this.cmdFile.UseVisualStyleBackColor = true;
            this.cmdFile.Click += new System.EventHandler(this.cmdFile_Click);
            // 
            // cmdPublic
            // 
            this.cmdPublic.Location = new System.Drawing.Point(190, 362);
            this.cmdPublic.Name = "cmdPublic";
            this.cmdPublic.Size = new System.Drawing.Size(75, 25);
            this.cmdPublic.TabIndex = 8;
            this.cmdPublic.Text = "公 告";
            this.cmdPublic.UseVisualStyleBackColor = true;
            this.cmdPublic.Click += new System.EventHandler(this.cmdPublic_Click);
            // 
            // frmTalking
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(520, 400);
            this.Controls.Add(this.cmdPublic);
            this.Controls.Add(this.cmdFile);
            this.Controls.Add(this.cmdSendOne);
            this.Controls.Add(this.cmdSendAll);
            this.Controls.Add(this.txtSend);
            this.Controls.Add(this.pnlFiles);
            this.Controls.Add(this.lstUsers);
            this.Controls.Add(this.txtHistory);
            this.Controls.Add(this.laInfo);
            this.Name = "frmTalking";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.frmTalking_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.frmTalking_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label laInfo;
        private System.Windows.Forms.TextBox txtHistory;
        private System.Windows.Forms.ListBox lstUsers;
        private System.Windows.Forms.FlowLayoutPanel pnlFiles;
        private System.Windows.Forms.TextBox txtSend;
        private System.Windows.Forms.Button cmdSendAll;
        private System.Windows.Forms.Button cmdSendOne;
        private System.Windows.Forms.Button cmdFile;
        private System.Windows.Forms.Button cmdPublic;
    }
}
