namespace PelleTro
{
    partial class frmUserAdd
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
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkAllUserIn = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.picUpic = new System.Windows.Forms.PictureBox();
            this.cmdNewKey = new System.Windows.Forms.Button();
            this.txtUsbKey = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.txtUpass = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cmbUtype = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.txtUname = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cmdTest = new System.Windows.Forms.Button();
            this.txtUid = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cmdOpen = new System.Windows.Forms.Button();
            this.cmdCut = new System.Windows.Forms.Button();
            this.cmdOK = new System.Windows.Forms.Button();
            this.cmdCancel = new System.Windows.Forms.Button();
            this.cmdQianMin = new System.Windows.Forms.Button();
            this.cmdDelete = new System.Windows.Forms.Button();
            this.cmdUpdate = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picUpic)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkAllUserIn);
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Controls.Add(this.cmdNewKey);
            this.groupBox1.Controls.Add(this.txtUsbKey);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.txtUpass);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.cmbUtype);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.txtUname);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.cmdTest);
            this.groupBox1.Controls.Add(this.txtUid);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(339, 288);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "用户信息";
            // 
            // chkAllUserIn
            // 
            this.chkAllUserIn.AutoSize = true;
            this.chkAllUserIn.Location = new System.Drawing.Point(203, 88);
            this.chkAllUserIn.Name = "chkAllUserIn";
            this.chkAllUserIn.Size = new System.Drawing.Size(120, 16);
            this.chkAllUserIn.TabIndex = 13;
            this.chkAllUserIn.Text = "加入默认用户群组";
            this.chkAllUserIn.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.picUpic);
            this.groupBox2.Location = new System.Drawing.Point(20, 181);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(298, 101);
            this.groupBox2.TabIndex = 12;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "亲笔签名图文信息";
            // 
            // picUpic
            // 
            this.picUpic.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.picUpic.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picUpic.Location = new System.Drawing.Point(3, 17);
            this.picUpic.Name = "picUpic";
            this.picUpic.Size = new System.Drawing.Size(292, 81);
            this.picUpic.TabIndex = 0;
            this.picUpic.TabStop = false;
            // 
            // cmdNewKey
            // 
            this.cmdNewKey.Location = new System.Drawing.Point(224, 133);
            this.cmdNewKey.Name = "cmdNewKey";
            this.cmdNewKey.Size = new System.Drawing.Size(94, 27);
            this.cmdNewKey.TabIndex = 11;
            this.cmdNewKey.Text = "读取默认编号";
            this.cmdNewKey.UseVisualStyleBackColor = true;
            this.cmdNewKey.Click += new System.EventHandler(this.cmdNewKey_Click);
            // 
            // txtUsbKey
            // 
            this.txtUsbKey.Location = new System.Drawing.Point(94, 137);
            this.txtUsbKey.Name = "txtUsbKey";
            this.txtUsbKey.PasswordChar = '*';
            this.txtUsbKey.Size = new System.Drawing.Size(124, 21);
            this.txtUsbKey.TabIndex = 10;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(29, 146);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(59, 12);
            this.label5.TabIndex = 9;
            this.label5.Text = "Ｕ盾编号:";
            // 
            // txtUpass
            // 
            this.txtUpass.Location = new System.Drawing.Point(70, 110);
            this.txtUpass.Name = "txtUpass";
            this.txtUpass.PasswordChar = '*';
            this.txtUpass.Size = new System.Drawing.Size(148, 21);
            this.txtUpass.TabIndex = 8;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(29, 119);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(35, 12);
            this.label4.TabIndex = 7;
            this.label4.Text = "密码:";
            // 
            // cmbUtype
            // 
            this.cmbUtype.FormattingEnabled = true;
            this.cmbUtype.Items.AddRange(new object[] {
            "0:普通用户",
            "1-5:发文用户",
            "6-9:管理用户"});
            this.cmbUtype.Location = new System.Drawing.Point(70, 84);
            this.cmbUtype.Name = "cmbUtype";
            this.cmbUtype.Size = new System.Drawing.Size(127, 20);
            this.cmbUtype.TabIndex = 6;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(29, 92);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(35, 12);
            this.label3.TabIndex = 5;
            this.label3.Text = "类型:";
            // 
            // txtUname
            // 
            this.txtUname.Location = new System.Drawing.Point(70, 57);
            this.txtUname.Name = "txtUname";
            this.txtUname.Size = new System.Drawing.Size(148, 21);
            this.txtUname.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(29, 66);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 12);
            this.label2.TabIndex = 3;
            this.label2.Text = "妮称:";
            // 
            // cmdTest
            // 
            this.cmdTest.Location = new System.Drawing.Point(224, 24);
            this.cmdTest.Name = "cmdTest";
            this.cmdTest.Size = new System.Drawing.Size(94, 31);
            this.cmdTest.TabIndex = 2;
            this.cmdTest.Text = "检测是否可用";
            this.cmdTest.UseVisualStyleBackColor = true;
            this.cmdTest.Click += new System.EventHandler(this.cmdTest_Click);
            // 
            // txtUid
            // 
            this.txtUid.Location = new System.Drawing.Point(70, 30);
            this.txtUid.Name = "txtUid";
            this.txtUid.Size = new System.Drawing.Size(148, 21);
            this.txtUid.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(29, 39);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 12);
            this.label1.TabIndex = 0;
            this.label1.Text = "编号:";
            // 
            // cmdOpen
            // 
            this.cmdOpen.Location = new System.Drawing.Point(94, 313);
            this.cmdOpen.Name = "cmdOpen";
            this.cmdOpen.Size = new System.Drawing.Size(49, 32);
            this.cmdOpen.TabIndex = 1;
            this.cmdOpen.Text = "浏 览";
            this.cmdOpen.UseVisualStyleBackColor = true;
            this.cmdOpen.Click += new System.EventHandler(this.cmdOpen_Click);
            // 
            // cmdCut
            // 
            this.cmdCut.Location = new System.Drawing.Point(149, 313);
            this.cmdCut.Name = "cmdCut";
            this.cmdCut.Size = new System.Drawing.Size(49, 32);
            this.cmdCut.TabIndex = 2;
            this.cmdCut.Text = "贴入";
            this.cmdCut.UseVisualStyleBackColor = true;
            this.cmdCut.Click += new System.EventHandler(this.cmdCut_Click);
            // 
            // cmdOK
            // 
            this.cmdOK.Location = new System.Drawing.Point(269, 313);
            this.cmdOK.Name = "cmdOK";
            this.cmdOK.Size = new System.Drawing.Size(61, 32);
            this.cmdOK.TabIndex = 3;
            this.cmdOK.Text = "新保存";
            this.cmdOK.UseVisualStyleBackColor = true;
            this.cmdOK.Click += new System.EventHandler(this.cmdOK_Click);
            // 
            // cmdCancel
            // 
            this.cmdCancel.Location = new System.Drawing.Point(268, 353);
            this.cmdCancel.Name = "cmdCancel";
            this.cmdCancel.Size = new System.Drawing.Size(59, 32);
            this.cmdCancel.TabIndex = 4;
            this.cmdCancel.Text = "离 开";
            this.cmdCancel.UseVisualStyleBackColor = true;
            this.cmdCancel.Click += new System.EventHandler(this.cmdCancel_Click);
            // 
            // cmdQianMin
            // 
            this.cmdQianMin.Location = new System.Drawing.Point(35, 313);
            this.cmdQianMin.Name = "cmdQianMin";
            this.cmdQianMin.Size = new System.Drawing.Size(53, 32);
            this.cmdQianMin.TabIndex = 5;
            this.cmdQianMin.Text = "启动签名程序";
            this.cmdQianMin.UseVisualStyleBackColor = true;
            this.cmdQianMin.Click += new System.EventHandler(this.cmdQianMin_Click);
            // 
            // cmdDelete
            // 
            this.cmdDelete.Location = new System.Drawing.Point(204, 353);
            this.cmdDelete.Name = "cmdDelete";
            this.cmdDelete.Size = new System.Drawing.Size(53, 32);
            this.cmdDelete.TabIndex = 6;
            this.cmdDelete.Text = "删 除";
            this.cmdDelete.UseVisualStyleBackColor = true;
            this.cmdDelete.Click += new System.EventHandler(this.cmdDelete_Click);
            // 
            // cmdUpdate
            // 
            this.cmdUpdate.Location = new System.Drawing.Point(204, 313);
            this.cmdUpdate.Name = "cmdUpdate";
            this.cmdUpdate.Size = new System.Drawing.Size(53, 32);
            this.cmdUpdate.TabIndex = 7;
            this.cmdUpdate.Text = "改保存";
            this.cmdUpdate.UseVisualStyleBackColor = true;
            this.cmdUpdate.Click += new System.EventHandler(this.cmdUpdate_Click);
            // 
            // frmUserAdd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(363, 397);
            this.Controls.Add(this.cmdUpdate);
            this.Controls.Add(this.cmdDelete);
            this.Controls.Add(this.cmdQianMin);
            this.Controls.Add(this.cmdCancel);
            this.Controls.Add(this.cmdOK);
            this.Controls.Add(this.cmdCut);
            this.Controls.Add(this.cmdOpen);
            this.Controls.Add(this.groupBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "frmUserAdd";
            this.Text = "用户添加";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picUpic)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox cmbUtype;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtUname;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button cmdTest;
        private System.Windows.Forms.TextBox txtUid;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtUpass;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button cmdNewKey;
        private System.Windows.Forms.TextBox txtUsbKey;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.PictureBox picUpic;
        private System.Windows.Forms.Button cmdOpen;
        private System.Windows.Forms.Button cmdCut;
        private System.Windows.Forms.CheckBox chkAllUserIn;
        private System.Windows.Forms.Button cmdOK;
        private System.Windows.Forms.Button cmdCancel;
        private System.Windows.Forms.Button cmdQianMin;
        private System.Windows.Forms.Button cmdDelete;
        private System.Windows.Forms.Button cmdUpdate;
    }
}
