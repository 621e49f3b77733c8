namespace PelleTro
{
    partial class frmPB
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPB));
            this.pb = new System.Windows.Forms.ProgressBar();
            this.laValue = new System.Windows.Forms.Label();
            this.laLong = new System.Windows.Forms.Label();
            this.laMess = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pb
            // 
            this.pb.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pb.Location = new System.Drawing.Point(9, 30);
            this.pb.Name = "pb";
            this.pb.Size = new System.Drawing.Size(267, 31);
            this.pb.TabIndex = 0;
            this.pb.Value = 10;
            // 
            // laValue
            // 
            this.laValue.BackColor = System.Drawing.Color.Transparent;
            this.laValue.Dock = System.Windows.Forms.DockStyle.Top;
            this.laValue.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.laValue.Location = new System.Drawing.Point(6, 6);
            this.laValue.Name = "laValue";
            this.laValue.Size = new System.Drawing.Size(273, 21);
            this.laValue.TabIndex = 1;
            this.laValue.Text = "%";
            this.laValue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // laLong
            // 
            this.laLong.BackColor = System.Drawing.Color.Transparent;
            this.laLong.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.laLong.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.laLong.Location = new System.Drawing.Point(6, 64);
            this.laLong.Name = "laLong";
            this.laLong.Padding = new System.Windows.Forms.Padding(2);
            this.laLong.Size = new System.Drawing.Size(273, 24);
            this.laLong.TabIndex = 2;
            this.laLong.Text = "0";
            this.laLong.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // laMess
            // 
            this.laMess.BackColor = System.Drawing.Color.Transparent;
            this.laMess.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.laMess.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.laMess.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.laMess.Location = new System.Drawing.Point(6, 88);
            this.laMess.Name = "laMess";
            this.laMess.Size = new System.Drawing.Size(273, 23);
            this.laMess.TabIndex = 3;
            this.laMess.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // frmPB
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(285, 117);
            this.Controls.Add(this.laLong);
            this.Controls.Add(this.laMess);
            this.Controls.Add(this.laValue);
            this.Controls.Add(this.pb);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPB";
            this.Padding = new System.Windows.Forms.Padding(6);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "版本更新模块1.0";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.frmPB_Load);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.ProgressBar pb;
        private System.Windows.Forms.Label laValue;
        private System.Windows.Forms.Label laLong;
        private System.Windows.Forms.Label laMess;
    }
}
