using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZALLETRA_Client
{
    public partial class frmPicture : Form
    {
        public frmPicture()
        {
        }

        Image image;
        public frmPicture(Image image)
        {
            InitializeComponent();
            this.image = image;
        }
        private void frmPicture_Load(object sender, EventArgs e)
        {
            this.Text = "图片原图展示 - " + staticApp.MyNAME;
            if (image == null)
                return;
            // AutoSize resizes picImage to the image here, so the centering below measures the
            // image itself.
            picImage.Image = image;
            // Example: form width 1000 and image width 600 give Left 200. A wider image stays at
            // 0, and the form's AutoScroll provides scrollbars.
            if (picImage.Width < this.Width)
                picImage.Left = (this.Width - picImage.Width) / 2;
            else
                picImage.Left = 0;
            if (picImage.Height < this.Height)
                picImage.Top = (this.Height - picImage.Height - 30) / 2;
            else
                picImage.Top = 0;
        }

        private void frmPicture_SizeChanged(object sender, EventArgs e)
        {
            if (picImage.Width < this.Width)
                picImage.Left = (this.Width - picImage.Width) / 2;
            else
                picImage.Left = 0;
            if (picImage.Height < this.Height)
                picImage.Top = (this.Height - picImage.Height - 30) / 2;
            else
                picImage.Top = 0;
        }
    }
}
