using System;
using System.Windows.Forms;

namespace ZALLETRA_Client
{
    //服务器地址与端口的设置
    public partial class frmNetSet : Form
    {
        public frmNetSet()
        {
            InitializeComponent();
        }

        private void frmNetSet_Load(object sender, EventArgs e)
        {
            txtIP.Text = staticNet.ServerIP;
            txtPortC.Text = staticNet.ServerPort.ToString();
            txtPortF.Text = staticNet.ServerFilePort.ToString();
            txtPortP.Text = staticNet.ServerPiPort.ToString();
            txtPortM.Text = staticNet.ServerMessPort.ToString();
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Only checks the address. A bad one throws, and the catch shows the message
                // without saving.
                System.Net.IPAddress.Parse(txtIP.Text.Trim());
                staticNet.ServerIP = txtIP.Text.Trim();
                // int.Parse throws on empty or non-numeric text, and the catch handles it the same
                // way.
                staticNet.ServerPort = int.Parse(txtPortC.Text);
                staticNet.ServerFilePort = int.Parse(txtPortF.Text);
                staticNet.ServerPiPort = int.Parse(txtPortP.Text);
                staticNet.ServerMessPort = int.Parse(txtPortM.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "设置不正确");
                return;
            }
            // The form closes even when saving fails. The new values stay set in staticNet.
            if (!staticApp.SaveServerNetData()) MessageBox.Show(staticFile.LastErrorString, "保存失败");
            Close();
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
