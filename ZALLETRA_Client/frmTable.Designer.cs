namespace ZALLETRA_Client
{
    partial class frmTable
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
            this.tvUsers = new System.Windows.Forms.TreeView();
            this.cmdChat = new System.Windows.Forms.Button();
            this.cmdTalk = new System.Windows.Forms.Button();
            this.cmdKey = new System.Windows.Forms.Button();
            this.tvGG = new System.Windows.Forms.TreeView();
            this.laState = new System.Windows.Forms.Label();
            this.tabMain = new System.Windows.Forms.TabControl();
            this.tabFiles = new System.Windows.Forms.TabPage();
            this.tvDirs = new System.Windows.Forms.TreeView();
            this.lvFiles = new System.Windows.Forms.ListView();
            this.cmdOpen = new System.Windows.Forms.Button();
            this.cmdSaveAs = new System.Windows.Forms.Button();
            this.cmdUpload = new System.Windows.Forms.Button();
            this.cmdPis = new System.Windows.Forms.Button();
            this.lvPis = new System.Windows.Forms.ListView();
            this.tabMail = new System.Windows.Forms.TabPage();
            this.cmbMailBox = new System.Windows.Forms.ComboBox();
            this.cmdMailList = new System.Windows.Forms.Button();
            this.lvMail = new System.Windows.Forms.ListView();
            this.txtMailTitle = new System.Windows.Forms.TextBox();
            this.txtMailText = new System.Windows.Forms.TextBox();
            this.laAttach = new System.Windows.Forms.Label();
            this.cmdAttach = new System.Windows.Forms.Button();
            this.cmdMailSend = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // tvUsers
            // 
            this.tvUsers.CheckBoxes = true;
            this.tvUsers.Location = new System.Drawing.Point(12, 12);
            this.tvUsers.Name = "tvUsers";
            this.tvUsers.Size = new System.Drawing.Size(220, 300);
            this.tvUsers.TabIndex = 0;
            // 
            // cmdChat
            // 
            this.cmdChat.Location = new System.Drawing.Point(12, 318);
            this.cmdChat.Name = "cmdChat";
            this.cmdChat.Size = new System.Drawing.Size(70, 25);
            this.cmdChat.TabIndex = 1;
            this.cmdChat.Text = "对 话";
            this.cmdChat.UseVisualStyleBackColor = true;
            this.cmdChat.Click += new System.EventHandler(this.cmdChat_Click);
            // 
            // cmdTalk
            // 
            this.cmdTalk.Location = new System.Drawing.Point(87, 318);
            this.cmdTalk.Name = "cmdTalk";
            this.cmdTalk.Size = new System.Drawing.Size(70, 25);
            this.cmdTalk.TabIndex = 2;
            this.cmdTalk.Text = "会 议";
            this.cmdTalk.UseVisualStyleBackColor = true;
            this.cmdTalk.Click += new System.EventHandler(this.cmdTalk_Click);
            // 
            // cmdKey
            // 
            this.cmdKey.Location = new System.Drawing.Point(162, 318);
            this.cmdKey.Name = "cmdKey";
            this.cmdKey.Size = new System.Drawing.Size(70, 25);
            this.cmdKey.TabIndex = 3;
            this.cmdKey.Text = "我的签名";
            this.cmdKey.UseVisualStyleBackColor = true;
            this.cmdKey.Click += new System.EventHandler(this.cmdKey_Click);
            // 
            // tvGG
            // 
            this.tvGG.Location = new System.Drawing.Point(12, 350);
            this.tvGG.Name = "tvGG";
            this.tvGG.Size = new System.Drawing.Size(220, 210);
            this.tvGG.TabIndex = 4;
            this.tvGG.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvGG_NodeMouseDoubleClick);
            // 
            // laState
            // 
            this.laState.Location = new System.Drawing.Point(12, 566);
            this.laState.Name = "laState";
            this.laState.Size = new System.Drawing.Size(876, 24);
            this.laState.TabIndex = 5;
            // 
            // tabMain
            // 
            this.tabMain.Controls.Add(this.tabFiles);
            this.tabMain.Controls.Add(this.tabMail);
            this.tabMain.SelectedIndex = 0;
            this.tabMain.Location = new System.Drawing.Point(240, 12);
            this.tabMain.Name = "tabMain";
            this.tabMain.Size = new System.Drawing.Size(648, 548);
            this.tabMain.TabIndex = 6;
            // 
            // tabFiles
            // 
            this.tabFiles.Controls.Add(this.tvDirs);
            this.tabFiles.Controls.Add(this.lvFiles);
            this.tabFiles.Controls.Add(this.cmdOpen);
            this.tabFiles.Controls.Add(this.cmdSaveAs);
            this.tabFiles.Controls.Add(this.cmdUpload);
            this.tabFiles.Controls.Add(this.cmdPis);
            this.tabFiles.Controls.Add(this.lvPis);
            this.tabFiles.UseVisualStyleBackColor = true;
            this.tabFiles.Location = new System.Drawing.Point(4, 22);
            this.tabFiles.Name = "tabFiles";
            this.tabFiles.Size = new System.Drawing.Size(640, 522);
            this.tabFiles.TabIndex = 7;
            this.tabFiles.Text = "文件";
            // 
            // tvDirs
            // 
            this.tvDirs.HideSelection = false;
            this.tvDirs.Location = new System.Drawing.Point(6, 6);
            this.tvDirs.Name = "tvDirs";
            this.tvDirs.Size = new System.Drawing.Size(180, 476);
            this.tvDirs.TabIndex = 8;
            this.tvDirs.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvDirs_AfterSelect);
            // 
            // lvFiles
            // 
            this.lvFiles.CheckBoxes = true;
            this.lvFiles.FullRowSelect = true;
            this.lvFiles.HideSelection = false;
            this.lvFiles.View = System.Windows.Forms.View.Details;
            this.lvFiles.Location = new System.Drawing.Point(192, 6);
            this.lvFiles.Name = "lvFiles";
            this.lvFiles.Size = new System.Drawing.Size(442, 330);
            this.lvFiles.TabIndex = 9;
            this.lvFiles.Columns.Add("名称", 240);
            this.lvFiles.Columns.Add("大小", 80);
            this.lvFiles.Columns.Add("日期", 110);
            // 
            // cmdOpen
            // 
            this.cmdOpen.Location = new System.Drawing.Point(392, 488);
            this.cmdOpen.Name = "cmdOpen";
            this.cmdOpen.Size = new System.Drawing.Size(75, 25);
            this.cmdOpen.TabIndex = 10;
            this.cmdOpen.Text = "打 开";
            this.cmdOpen.UseVisualStyleBackColor = true;
            this.cmdOpen.Click += new System.EventHandler(this.cmdOpen_Click);
            // 
            // cmdSaveAs
            // 
            this.cmdSaveAs.Location = new System.Drawing.Point(473, 488);
            this.cmdSaveAs.Name = "cmdSaveAs";
            this.cmdSaveAs.Size = new System.Drawing.Size(75, 25);
            this.cmdSaveAs.TabIndex = 11;
            this.cmdSaveAs.Text = "另存为";
            this.cmdSaveAs.UseVisualStyleBackColor = true;
            this.cmdSaveAs.Click += new System.EventHandler(this.cmdSaveAs_Click);
            // 
            // cmdUpload
            // 
            this.cmdUpload.Location = new System.Drawing.Point(554, 488);
            this.cmdUpload.Name = "cmdUpload";
            this.cmdUpload.Size = new System.Drawing.Size(75, 25);
            this.cmdUpload.TabIndex = 12;
            this.cmdUpload.Text = "上传修改";
            this.cmdUpload.UseVisualStyleBackColor = true;
            this.cmdUpload.Click += new System.EventHandler(this.cmdUpload_Click);
            // 
            // cmdPis
            // 
            this.cmdPis.Location = new System.Drawing.Point(311, 488);
            this.cmdPis.Name = "cmdPis";
            this.cmdPis.Size = new System.Drawing.Size(75, 25);
            this.cmdPis.TabIndex = 23;
            this.cmdPis.Text = "批示记录";
            this.cmdPis.UseVisualStyleBackColor = true;
            this.cmdPis.Click += new System.EventHandler(this.cmdPis_Click);
            // 
            // lvPis
            // 
            this.lvPis.FullRowSelect = true;
            this.lvPis.View = System.Windows.Forms.View.Details;
            this.lvPis.Location = new System.Drawing.Point(192, 342);
            this.lvPis.Name = "lvPis";
            this.lvPis.Size = new System.Drawing.Size(442, 140);
            this.lvPis.TabIndex = 24;
            this.lvPis.Columns.Add("批示人", 80);
            this.lvPis.Columns.Add("日期", 130);
            this.lvPis.Columns.Add("批示", 220);
            this.lvPis.DoubleClick += new System.EventHandler(this.lvPis_DoubleClick);
            // 
            // tabMail
            // 
            this.tabMail.Controls.Add(this.cmbMailBox);
            this.tabMail.Controls.Add(this.cmdMailList);
            this.tabMail.Controls.Add(this.lvMail);
            this.tabMail.Controls.Add(this.txtMailTitle);
            this.tabMail.Controls.Add(this.txtMailText);
            this.tabMail.Controls.Add(this.laAttach);
            this.tabMail.Controls.Add(this.cmdAttach);
            this.tabMail.Controls.Add(this.cmdMailSend);
            this.tabMail.UseVisualStyleBackColor = true;
            this.tabMail.Location = new System.Drawing.Point(4, 22);
            this.tabMail.Name = "tabMail";
            this.tabMail.Size = new System.Drawing.Size(640, 522);
            this.tabMail.TabIndex = 13;
            this.tabMail.Text = "邮件";
            // 
            // cmbMailBox
            // 
            this.cmbMailBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMailBox.Location = new System.Drawing.Point(6, 6);
            this.cmbMailBox.Name = "cmbMailBox";
            this.cmbMailBox.Size = new System.Drawing.Size(120, 20);
            this.cmbMailBox.TabIndex = 14;
            this.cmbMailBox.Items.AddRange(new object[] { "NOREAD", "READ", "SEND", "TEMP", "DEL" });
            // 
            // cmdMailList
            // 
            this.cmdMailList.Location = new System.Drawing.Point(132, 4);
            this.cmdMailList.Name = "cmdMailList";
            this.cmdMailList.Size = new System.Drawing.Size(75, 25);
            this.cmdMailList.TabIndex = 15;
            this.cmdMailList.Text = "刷 新";
            this.cmdMailList.UseVisualStyleBackColor = true;
            this.cmdMailList.Click += new System.EventHandler(this.cmdMailList_Click);
            // 
            // lvMail
            // 
            this.lvMail.FullRowSelect = true;
            this.lvMail.View = System.Windows.Forms.View.Details;
            this.lvMail.Location = new System.Drawing.Point(6, 34);
            this.lvMail.Name = "lvMail";
            this.lvMail.Size = new System.Drawing.Size(628, 200);
            this.lvMail.TabIndex = 16;
            this.lvMail.Columns.Add("标题", 260);
            this.lvMail.Columns.Add("发件人", 100);
            this.lvMail.Columns.Add("日期", 150);
            this.lvMail.Columns.Add("附件", 60);
            this.lvMail.DoubleClick += new System.EventHandler(this.lvMail_DoubleClick);
            // 
            // txtMailTitle
            // 
            this.txtMailTitle.Location = new System.Drawing.Point(6, 242);
            this.txtMailTitle.Name = "txtMailTitle";
            this.txtMailTitle.Size = new System.Drawing.Size(628, 21);
            this.txtMailTitle.TabIndex = 17;
            // 
            // txtMailText
            // 
            this.txtMailText.Multiline = true;
            this.txtMailText.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtMailText.Location = new System.Drawing.Point(6, 269);
            this.txtMailText.Name = "txtMailText";
            this.txtMailText.Size = new System.Drawing.Size(628, 210);
            this.txtMailText.TabIndex = 18;
            // 
            // laAttach
            // 
            this.laAttach.Location = new System.Drawing.Point(6, 492);
            this.laAttach.Name = "laAttach";
            this.laAttach.Size = new System.Drawing.Size(380, 24);
            this.laAttach.TabIndex = 19;
            // 
            // cmdAttach
            // 
            this.cmdAttach.Location = new System.Drawing.Point(473, 488);
            this.cmdAttach.Name = "cmdAttach";
            this.cmdAttach.Size = new System.Drawing.Size(75, 25);
            this.cmdAttach.TabIndex = 20;
            this.cmdAttach.Text = "附 件";
            this.cmdAttach.UseVisualStyleBackColor = true;
            this.cmdAttach.Click += new System.EventHandler(this.cmdAttach_Click);
            // 
            // cmdMailSend
            // 
            this.cmdMailSend.Location = new System.Drawing.Point(554, 488);
            this.cmdMailSend.Name = "cmdMailSend";
            this.cmdMailSend.Size = new System.Drawing.Size(75, 25);
            this.cmdMailSend.TabIndex = 21;
            this.cmdMailSend.Text = "发 送";
            this.cmdMailSend.UseVisualStyleBackColor = true;
            this.cmdMailSend.Click += new System.EventHandler(this.cmdMailSend_Click);
            // 
            // frmTable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 600);
            this.Controls.Add(this.tabMain);
            this.Controls.Add(this.laState);
            this.Controls.Add(this.tvGG);
            this.Controls.Add(this.cmdKey);
            this.Controls.Add(this.cmdTalk);
            this.Controls.Add(this.cmdChat);
            this.Controls.Add(this.tvUsers);
            this.Text = "frmTable";
            this.Name = "frmTable";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += new System.EventHandler(this.frmTable_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmTable_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.TreeView tvUsers;
        private System.Windows.Forms.Button cmdChat;
        private System.Windows.Forms.Button cmdTalk;
        private System.Windows.Forms.Button cmdKey;
        private System.Windows.Forms.TreeView tvGG;
        private System.Windows.Forms.Label laState;
        private System.Windows.Forms.TabControl tabMain;
        private System.Windows.Forms.TabPage tabFiles;
        private System.Windows.Forms.TreeView tvDirs;
        private System.Windows.Forms.ListView lvFiles;
        private System.Windows.Forms.Button cmdOpen;
        private System.Windows.Forms.Button cmdSaveAs;
        private System.Windows.Forms.Button cmdUpload;
        private System.Windows.Forms.Button cmdPis;
        private System.Windows.Forms.ListView lvPis;
        private System.Windows.Forms.TabPage tabMail;
        private System.Windows.Forms.ComboBox cmbMailBox;
        private System.Windows.Forms.Button cmdMailList;
        private System.Windows.Forms.ListView lvMail;
        private System.Windows.Forms.TextBox txtMailTitle;
        private System.Windows.Forms.TextBox txtMailText;
        private System.Windows.Forms.Label laAttach;
        private System.Windows.Forms.Button cmdAttach;
        private System.Windows.Forms.Button cmdMailSend;
    }
}
