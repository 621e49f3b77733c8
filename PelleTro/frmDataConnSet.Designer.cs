namespace PelleTro
{
    partial class frmDataConnSet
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

        #region Windows 窗体设计器生成的代码

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkWin = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cmdTestConnection = new System.Windows.Forms.Button();
            this.txtPassWord = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbUserID = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cmdGetSqlPort = new System.Windows.Forms.Button();
            this.cmbPort = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.chkPort = new System.Windows.Forms.CheckBox();
            this.cmdGetHostName = new System.Windows.Forms.Button();
            this.cmbServer = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cmdDropDatabase = new System.Windows.Forms.Button();
            this.cmdDetachDatabase = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.cmdReBackDatabase = new System.Windows.Forms.Button();
            this.cmdBackDatabase = new System.Windows.Forms.Button();
            this.cmdTestWR = new System.Windows.Forms.Button();
            this.cmdLocaLog = new System.Windows.Forms.Button();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cmdLocaMdf = new System.Windows.Forms.Button();
            this.txtMdf = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cmdAppDatabase = new System.Windows.Forms.Button();
            this.cmbDatabase = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.cmdSaveAndExit = new System.Windows.Forms.Button();
            this.cmdLoadSet = new System.Windows.Forms.Button();
            this.cmdSaveSet = new System.Windows.Forms.Button();
            this.cmdClearSet = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.BackColor = System.Drawing.Color.Transparent;
            this.groupBox1.Controls.Add(this.chkWin);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.cmdTestConnection);
            this.groupBox1.Controls.Add(this.txtPassWord);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.cmbUserID);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.cmdGetSqlPort);
            this.groupBox1.Controls.Add(this.cmbPort);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.chkPort);
            this.groupBox1.Controls.Add(this.cmdGetHostName);
            this.groupBox1.Controls.Add(this.cmbServer);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(382, 164);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Microsoft SQL Server 2000/2005/2008 配置";
            // 
            // chkWin
            // 
            this.chkWin.AutoSize = true;
            this.chkWin.Location = new System.Drawing.Point(263, 84);
            this.chkWin.Name = "chkWin";
            this.chkWin.Size = new System.Drawing.Size(90, 16);
            this.chkWin.TabIndex = 16;
            this.chkWin.Text = "windows登录";
            this.chkWin.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            this.label8.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.label8.ForeColor = System.Drawing.Color.DarkRed;
            this.label8.Location = new System.Drawing.Point(3, 136);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(376, 25);
            this.label8.TabIndex = 15;
            this.label8.Text = "注意：若服务器地址为IP地址时，需勾选自定义并输入端口号";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // cmdTestConnection
            // 
            this.cmdTestConnection.Location = new System.Drawing.Point(272, 106);
            this.cmdTestConnection.Name = "cmdTestConnection";
            this.cmdTestConnection.Size = new System.Drawing.Size(81, 27);
            this.cmdTestConnection.TabIndex = 14;
            this.cmdTestConnection.Text = "测试连接";
            this.cmdTestConnection.UseVisualStyleBackColor = true;
            this.cmdTestConnection.Click += new System.EventHandler(this.cmdTestConnection_Click);
            // 
            // txtPassWord
            // 
            this.txtPassWord.Location = new System.Drawing.Point(98, 110);
            this.txtPassWord.Name = "txtPassWord";
            this.txtPassWord.PasswordChar = '*';
            this.txtPassWord.Size = new System.Drawing.Size(159, 21);
            this.txtPassWord.TabIndex = 10;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(21, 113);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(71, 12);
            this.label4.TabIndex = 9;
            this.label4.Text = "权限者密码:";
            // 
            // cmbUserID
            // 
            this.cmbUserID.FormattingEnabled = true;
            this.cmbUserID.Location = new System.Drawing.Point(98, 81);
            this.cmbUserID.Name = "cmbUserID";
            this.cmbUserID.Size = new System.Drawing.Size(159, 20);
            this.cmbUserID.TabIndex = 8;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(21, 84);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(71, 12);
            this.label3.TabIndex = 7;
            this.label3.Text = "访问用户名:";
            // 
            // cmdGetSqlPort
            // 
            this.cmdGetSqlPort.Location = new System.Drawing.Point(272, 51);
            this.cmdGetSqlPort.Name = "cmdGetSqlPort";
            this.cmdGetSqlPort.Size = new System.Drawing.Size(81, 27);
            this.cmdGetSqlPort.TabIndex = 6;
            this.cmdGetSqlPort.Text = "默认端口";
            this.cmdGetSqlPort.UseVisualStyleBackColor = true;
            this.cmdGetSqlPort.Click += new System.EventHandler(this.cmdGetSqlPort_Click);
            // 
            // cmbPort
            // 
            this.cmbPort.FormattingEnabled = true;
            this.cmbPort.Location = new System.Drawing.Point(164, 55);
            this.cmbPort.Name = "cmbPort";
            this.cmbPort.Size = new System.Drawing.Size(93, 20);
            this.cmbPort.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(21, 58);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(71, 12);
            this.label2.TabIndex = 4;
            this.label2.Text = "服务器端口:";
            // 
            // chkPort
            // 
            this.chkPort.AutoSize = true;
            this.chkPort.Location = new System.Drawing.Point(98, 57);
            this.chkPort.Name = "chkPort";
            this.chkPort.Size = new System.Drawing.Size(60, 16);
            this.chkPort.TabIndex = 3;
            this.chkPort.Text = "自定义";
            this.chkPort.UseVisualStyleBackColor = true;
            // 
            // cmdGetHostName
            // 
            this.cmdGetHostName.Location = new System.Drawing.Point(272, 21);
            this.cmdGetHostName.Name = "cmdGetHostName";
            this.cmdGetHostName.Size = new System.Drawing.Size(81, 27);
            this.cmdGetHostName.TabIndex = 2;
            this.cmdGetHostName.Text = "默认实例";
            this.cmdGetHostName.UseVisualStyleBackColor = true;
            this.cmdGetHostName.Click += new System.EventHandler(this.cmdGetHostName_Click);
            // 
            // cmbServer
            // 
            this.cmbServer.FormattingEnabled = true;
            this.cmbServer.Location = new System.Drawing.Point(98, 25);
            this.cmbServer.Name = "cmbServer";
            this.cmbServer.Size = new System.Drawing.Size(159, 20);
            this.cmbServer.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(21, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(71, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "服务器地址:";
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.Controls.Add(this.cmdDropDatabase);
            this.groupBox2.Controls.Add(this.cmdDetachDatabase);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.cmdReBackDatabase);
            this.groupBox2.Controls.Add(this.cmdBackDatabase);
            this.groupBox2.Controls.Add(this.cmdTestWR);
            this.groupBox2.Controls.Add(this.cmdLocaLog);
            this.groupBox2.Controls.Add(this.txtLog);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.cmdLocaMdf);
            this.groupBox2.Controls.Add(this.txtMdf);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.cmdAppDatabase);
            this.groupBox2.Controls.Add(this.cmbDatabase);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Location = new System.Drawing.Point(6, 176);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(382, 223);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "数据库 配置";
            // 
            // cmdDropDatabase
            // 
            this.cmdDropDatabase.Location = new System.Drawing.Point(197, 182);
            this.cmdDropDatabase.Name = "cmdDropDatabase";
            this.cmdDropDatabase.Size = new System.Drawing.Size(81, 27);
            this.cmdDropDatabase.TabIndex = 28;
            this.cmdDropDatabase.Text = "删除数据库";
            this.cmdDropDatabase.UseVisualStyleBackColor = true;
            this.cmdDropDatabase.Click += new System.EventHandler(this.cmdDropDatabase_Click);
            // 
            // cmdDetachDatabase
            // 
            this.cmdDetachDatabase.Location = new System.Drawing.Point(272, 49);
            this.cmdDetachDatabase.Name = "cmdDetachDatabase";
            this.cmdDetachDatabase.Size = new System.Drawing.Size(81, 27);
            this.cmdDetachDatabase.TabIndex = 27;
            this.cmdDetachDatabase.Text = "分离数据库";
            this.cmdDetachDatabase.UseVisualStyleBackColor = true;
            this.cmdDetachDatabase.Click += new System.EventHandler(this.cmdDetachDatabase_Click);
            // 
            // label9
            // 
            this.label9.ForeColor = System.Drawing.Color.Maroon;
            this.label9.Location = new System.Drawing.Point(98, 46);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(168, 46);
            this.label9.TabIndex = 26;
            this.label9.Text = "首次设置或重装SQL，需浏览数据和日志文件，输入数据库名称，点击[附加数据库]按钮。";
            this.label9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cmdReBackDatabase
            // 
            this.cmdReBackDatabase.Location = new System.Drawing.Point(110, 182);
            this.cmdReBackDatabase.Name = "cmdReBackDatabase";
            this.cmdReBackDatabase.Size = new System.Drawing.Size(81, 27);
            this.cmdReBackDatabase.TabIndex = 25;
            this.cmdReBackDatabase.Text = "还原数据库";
            this.cmdReBackDatabase.UseVisualStyleBackColor = true;
            this.cmdReBackDatabase.Click += new System.EventHandler(this.cmdReBackDatabase_Click);
            // 
            // cmdBackDatabase
            // 
            this.cmdBackDatabase.Location = new System.Drawing.Point(23, 182);
            this.cmdBackDatabase.Name = "cmdBackDatabase";
            this.cmdBackDatabase.Size = new System.Drawing.Size(81, 27);
            this.cmdBackDatabase.TabIndex = 24;
            this.cmdBackDatabase.Text = "备份数据库";
            this.cmdBackDatabase.UseVisualStyleBackColor = true;
            this.cmdBackDatabase.Click += new System.EventHandler(this.cmdBackDatabase_Click);
            // 
            // cmdTestWR
            // 
            this.cmdTestWR.Location = new System.Drawing.Point(284, 182);
            this.cmdTestWR.Name = "cmdTestWR";
            this.cmdTestWR.Size = new System.Drawing.Size(69, 27);
            this.cmdTestWR.TabIndex = 23;
            this.cmdTestWR.Text = "测试读写";
            this.cmdTestWR.UseVisualStyleBackColor = true;
            this.cmdTestWR.Click += new System.EventHandler(this.cmdTestWR_Click);
            // 
            // cmdLocaLog
            // 
            this.cmdLocaLog.Location = new System.Drawing.Point(272, 138);
            this.cmdLocaLog.Name = "cmdLocaLog";
            this.cmdLocaLog.Size = new System.Drawing.Size(81, 27);
            this.cmdLocaLog.TabIndex = 22;
            this.cmdLocaLog.Text = "浏览文件";
            this.cmdLocaLog.UseVisualStyleBackColor = true;
            this.cmdLocaLog.Click += new System.EventHandler(this.cmdLocaLog_Click);
            // 
            // txtLog
            // 
            this.txtLog.Location = new System.Drawing.Point(98, 138);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.Size = new System.Drawing.Size(168, 35);
            this.txtLog.TabIndex = 21;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(21, 138);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(59, 12);
            this.label7.TabIndex = 20;
            this.label7.Text = "日志文件:";
            // 
            // cmdLocaMdf
            // 
            this.cmdLocaMdf.Location = new System.Drawing.Point(272, 95);
            this.cmdLocaMdf.Name = "cmdLocaMdf";
            this.cmdLocaMdf.Size = new System.Drawing.Size(81, 27);
            this.cmdLocaMdf.TabIndex = 19;
            this.cmdLocaMdf.Text = "浏览文件";
            this.cmdLocaMdf.UseVisualStyleBackColor = true;
            this.cmdLocaMdf.Click += new System.EventHandler(this.cmdLocaMdf_Click);
            // 
            // txtMdf
            // 
            this.txtMdf.Location = new System.Drawing.Point(98, 95);
            this.txtMdf.Multiline = true;
            this.txtMdf.Name = "txtMdf";
            this.txtMdf.Size = new System.Drawing.Size(168, 33);
            this.txtMdf.TabIndex = 18;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(21, 95);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(59, 12);
            this.label6.TabIndex = 17;
            this.label6.Text = "数据文件:";
            // 
            // cmdAppDatabase
            // 
            this.cmdAppDatabase.Location = new System.Drawing.Point(272, 16);
            this.cmdAppDatabase.Name = "cmdAppDatabase";
            this.cmdAppDatabase.Size = new System.Drawing.Size(81, 27);
            this.cmdAppDatabase.TabIndex = 16;
            this.cmdAppDatabase.Text = "附加数据库";
            this.cmdAppDatabase.UseVisualStyleBackColor = true;
            this.cmdAppDatabase.Click += new System.EventHandler(this.cmdAppDatabase_Click);
            // 
            // cmbDatabase
            // 
            this.cmbDatabase.FormattingEnabled = true;
            this.cmbDatabase.Location = new System.Drawing.Point(98, 20);
            this.cmbDatabase.Name = "cmbDatabase";
            this.cmbDatabase.Size = new System.Drawing.Size(168, 20);
            this.cmbDatabase.TabIndex = 15;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(21, 23);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(71, 12);
            this.label5.TabIndex = 14;
            this.label5.Text = "数据库名称:";
            // 
            // cmdSaveAndExit
            // 
            this.cmdSaveAndExit.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.cmdSaveAndExit.Location = new System.Drawing.Point(290, 407);
            this.cmdSaveAndExit.Name = "cmdSaveAndExit";
            this.cmdSaveAndExit.Size = new System.Drawing.Size(81, 35);
            this.cmdSaveAndExit.TabIndex = 2;
            this.cmdSaveAndExit.Text = "确  定";
            this.cmdSaveAndExit.UseVisualStyleBackColor = true;
            this.cmdSaveAndExit.Click += new System.EventHandler(this.cmdSaveAndExit_Click);
            // 
            // cmdLoadSet
            // 
            this.cmdLoadSet.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.cmdLoadSet.Location = new System.Drawing.Point(23, 407);
            this.cmdLoadSet.Name = "cmdLoadSet";
            this.cmdLoadSet.Size = new System.Drawing.Size(81, 35);
            this.cmdLoadSet.TabIndex = 3;
            this.cmdLoadSet.Text = "导 入";
            this.cmdLoadSet.UseVisualStyleBackColor = true;
            this.cmdLoadSet.Click += new System.EventHandler(this.cmdLoadSet_Click);
            // 
            // cmdSaveSet
            // 
            this.cmdSaveSet.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.cmdSaveSet.Location = new System.Drawing.Point(110, 407);
            this.cmdSaveSet.Name = "cmdSaveSet";
            this.cmdSaveSet.Size = new System.Drawing.Size(81, 35);
            this.cmdSaveSet.TabIndex = 4;
            this.cmdSaveSet.Text = "导 出";
            this.cmdSaveSet.UseVisualStyleBackColor = true;
            this.cmdSaveSet.Click += new System.EventHandler(this.cmdSaveSet_Click);
            // 
            // cmdClearSet
            // 
            this.cmdClearSet.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.cmdClearSet.Location = new System.Drawing.Point(197, 407);
            this.cmdClearSet.Name = "cmdClearSet";
            this.cmdClearSet.Size = new System.Drawing.Size(78, 35);
            this.cmdClearSet.TabIndex = 5;
            this.cmdClearSet.Text = "清除设置";
            this.cmdClearSet.UseVisualStyleBackColor = true;
            this.cmdClearSet.Click += new System.EventHandler(this.cmdClearSet_Click);
            // 
            // frmDataConnSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(394, 451);
            this.Controls.Add(this.cmdClearSet);
            this.Controls.Add(this.cmdSaveSet);
            this.Controls.Add(this.cmdLoadSet);
            this.Controls.Add(this.cmdSaveAndExit);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.HelpButton = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmDataConnSet";
            this.Padding = new System.Windows.Forms.Padding(6);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "数据源--连接设置";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.frmDataConnSet_HelpButtonClicked);
            this.Load += new System.EventHandler(this.frmDataConnSet_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button cmdGetHostName;
        private System.Windows.Forms.ComboBox cmbServer;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cmbUserID;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button cmdGetSqlPort;
        private System.Windows.Forms.ComboBox cmbPort;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox chkPort;
        private System.Windows.Forms.TextBox txtPassWord;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button cmdTestConnection;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button cmdLocaLog;
        private System.Windows.Forms.TextBox txtLog;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Button cmdLocaMdf;
        private System.Windows.Forms.TextBox txtMdf;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Button cmdAppDatabase;
        private System.Windows.Forms.ComboBox cmbDatabase;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button cmdTestWR;
        private System.Windows.Forms.Button cmdSaveAndExit;
        private System.Windows.Forms.Button cmdLoadSet;
        private System.Windows.Forms.Button cmdSaveSet;
        private System.Windows.Forms.Button cmdReBackDatabase;
        private System.Windows.Forms.Button cmdBackDatabase;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Button cmdDetachDatabase;
        private System.Windows.Forms.Button cmdDropDatabase;
        private System.Windows.Forms.CheckBox chkWin;
        private System.Windows.Forms.Button cmdClearSet;
    }
}
