namespace PelleTro
{
    partial class frmLive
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
            this.label1 = new System.Windows.Forms.Label();
            this.txtIP = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtPortC = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtPortF = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtPortP = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtPortM = new System.Windows.Forms.TextBox();
            this.cmdStart = new System.Windows.Forms.Button();
            this.cmdStop = new System.Windows.Forms.Button();
            this.cmdUser = new System.Windows.Forms.Button();
            this.cmdData = new System.Windows.Forms.Button();
            this.cmdUpdate = new System.Windows.Forms.Button();
            this.cmdBrig = new System.Windows.Forms.Button();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "服务地址:";
            // 
            // txtIP
            // 
            this.txtIP.Location = new System.Drawing.Point(80, 12);
            this.txtIP.Name = "txtIP";
            this.txtIP.Size = new System.Drawing.Size(120, 21);
            this.txtIP.TabIndex = 1;
            this.txtIP.Text = "127.0.0.1";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 42);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(60, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "指令端口:";
            // 
            // txtPortC
            // 
            this.txtPortC.Location = new System.Drawing.Point(80, 39);
            this.txtPortC.Name = "txtPortC";
            this.txtPortC.Size = new System.Drawing.Size(50, 21);
            this.txtPortC.TabIndex = 3;
            this.txtPortC.Text = "3000";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(140, 42);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(60, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "文件端口:";
            // 
            // txtPortF
            // 
            this.txtPortF.Location = new System.Drawing.Point(205, 39);
            this.txtPortF.Name = "txtPortF";
            this.txtPortF.Size = new System.Drawing.Size(50, 21);
            this.txtPortF.TabIndex = 5;
            this.txtPortF.Text = "3001";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(265, 42);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(60, 12);
            this.label4.TabIndex = 6;
            this.label4.Text = "审批端口:";
            // 
            // txtPortP
            // 
            this.txtPortP.Location = new System.Drawing.Point(330, 39);
            this.txtPortP.Name = "txtPortP";
            this.txtPortP.Size = new System.Drawing.Size(50, 21);
            this.txtPortP.TabIndex = 7;
            this.txtPortP.Text = "3002";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(390, 42);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(60, 12);
            this.label5.TabIndex = 8;
            this.label5.Text = "消息端口:";
            // 
            // txtPortM
            // 
            this.txtPortM.Location = new System.Drawing.Point(455, 39);
            this.txtPortM.Name = "txtPortM";
            this.txtPortM.Size = new System.Drawing.Size(50, 21);
            this.txtPortM.TabIndex = 9;
            this.txtPortM.Text = "3003";
            // 
            // cmdStart
            // 
            this.cmdStart.Location = new System.Drawing.Point(12, 70);
            this.cmdStart.Name = "cmdStart";
            this.cmdStart.Size = new System.Drawing.Size(75, 25);
            this.cmdStart.TabIndex = 10;
            this.cmdStart.Text = "启 动";
            this.cmdStart.UseVisualStyleBackColor = true;
            this.cmdStart.Click += new System.EventHandler(this.cmdStart_Click);
            // 
            // cmdStop
            // 
            this.cmdStop.Location = new System.Drawing.Point(93, 70);
            this.cmdStop.Name = "cmdStop";
            this.cmdStop.Size = new System.Drawing.Size(75, 25);
            this.cmdStop.TabIndex = 11;
            this.cmdStop.Text = "停 止";
            this.cmdStop.UseVisualStyleBackColor = true;
            this.cmdStop.Click += new System.EventHandler(this.cmdStop_Click);
            // 
            // cmdUser
            // 
            this.cmdUser.Location = new System.Drawing.Point(174, 70);
            this.cmdUser.Name = "cmdUser";
            this.cmdUser.Size = new System.Drawing.Size(75, 25);
            this.cmdUser.TabIndex = 12;
            this.cmdUser.Text = "用户管理";
            this.cmdUser.UseVisualStyleBackColor = true;
            this.cmdUser.Click += new System.EventHandler(this.cmdUser_Click);
            // 
            // cmdData
            // 
            this.cmdData.Location = new System.Drawing.Point(255, 70);
            this.cmdData.Name = "cmdData";
            this.cmdData.Size = new System.Drawing.Size(75, 25);
            this.cmdData.TabIndex = 13;
            this.cmdData.Text = "数据库设置";
            this.cmdData.UseVisualStyleBackColor = true;
            this.cmdData.Click += new System.EventHandler(this.cmdData_Click);
            // 
            // cmdUpdate
            // 
            this.cmdUpdate.Location = new System.Drawing.Point(336, 70);
            this.cmdUpdate.Name = "cmdUpdate";
            this.cmdUpdate.Size = new System.Drawing.Size(75, 25);
            this.cmdUpdate.TabIndex = 14;
            this.cmdUpdate.Text = "检查更新";
            this.cmdUpdate.UseVisualStyleBackColor = true;
            this.cmdUpdate.Click += new System.EventHandler(this.cmdUpdate_Click);
            // 
            // cmdBrig
            // 
            this.cmdBrig.Location = new System.Drawing.Point(417, 70);
            this.cmdBrig.Name = "cmdBrig";
            this.cmdBrig.Size = new System.Drawing.Size(88, 25);
            this.cmdBrig.TabIndex = 15;
            this.cmdBrig.Text = "发布服务地址";
            this.cmdBrig.UseVisualStyleBackColor = true;
            this.cmdBrig.Click += new System.EventHandler(this.cmdBrig_Click);
            // 
            // txtLog
            // 
            this.txtLog.Location = new System.Drawing.Point(12, 101);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.ReadOnly = true;
            this.txtLog.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtLog.Size = new System.Drawing.Size(493, 250);
            this.txtLog.TabIndex = 16;
            // 
            // frmLive
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(517, 363);
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.cmdBrig);
            this.Controls.Add(this.cmdUpdate);
            this.Controls.Add(this.cmdData);
            this.Controls.Add(this.cmdUser);
            this.Controls.Add(this.cmdStop);
            this.Controls.Add(this.cmdStart);
            this.Controls.Add(this.txtPortM);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.txtPortP);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtPortF);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txtPortC);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.txtIP);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmLive";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "frmLive";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmLive_FormClosing);
            this.Load += new System.EventHandler(this.frmLive_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtIP;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtPortC;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtPortF;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtPortP;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtPortM;
        private System.Windows.Forms.Button cmdStart;
        private System.Windows.Forms.Button cmdStop;
        private System.Windows.Forms.Button cmdUser;
        private System.Windows.Forms.Button cmdData;
        private System.Windows.Forms.Button cmdUpdate;
        private System.Windows.Forms.Button cmdBrig;
        private System.Windows.Forms.TextBox txtLog;
    }
}
