using System.Windows.Forms;

namespace ZALLETRA_Client
{
    //等待提示
    public partial class frmMessage : Form
    {
        public frmMessage()
        {
            InitializeComponent();
        }

        internal void SetMessage(string text)
        {
            laMess.Text = text;
            Refresh();
            // DoEvents lets the label repaint while the caller keeps the UI thread busy.
            Application.DoEvents();
        }
    }
}
