using System;
using System.Windows.Forms;

namespace ZALLETRA_Client
{
    //是/否 询问, 时间到时按 否 关闭; 结果在 Tag
    public partial class frmMessageBox : Form
    {
        private int seconds;
        private Timer timer = new Timer();

        public frmMessageBox(string text, string title, int seconds)
        {
            InitializeComponent();
            laMess.Text = text;
            Text = title;
            this.seconds = seconds;
            // Preset to No, so closing by the title bar also reads as No.
            Tag = DialogResult.No;
            timer.Interval = 1000;
            timer.Tick += new EventHandler(timer_Tick);
        }

        private void frmMessageBox_Load(object sender, EventArgs e)
        {
            cmdNo.Text = "否(" + seconds + ")";
            timer.Start();
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            seconds--;
            cmdNo.Text = "否(" + seconds + ")";
            // The <= also closes when the start value is 0 or less. The stop in cmdNo_Click ends
            // the ticks.
            if (seconds <= 0) cmdNo_Click(sender, e);
        }

        private void cmdYes_Click(object sender, EventArgs e)
        {
            timer.Stop();
            Tag = DialogResult.Yes;
            Close();
        }

        private void cmdNo_Click(object sender, EventArgs e)
        {
            timer.Stop();
            Tag = DialogResult.No;
            Close();
        }
    }
}
