using System;
using System.Windows.Forms;

namespace PelleTro
{
    //服务器主窗口: 四个服务的启动与停止, 运行记录
    public partial class frmLive : Form
    {
        public delegate void OutMess(string mess, string type);
        internal static OutMess Myd;
        private bool started = false;

        public frmLive()
        {
            InitializeComponent();
            // Static, so code without a form reference can log through Myd; the most recently
            // constructed form receives the messages.
            Myd = new OutMess(AddMess);
            staticApp.MainForm = this;
        }

        private void AddMess(string mess, string type)
        {
            // Calls may come from other threads; BeginInvoke queues the append on the UI thread
            // without blocking the caller.
            if (InvokeRequired)
            {
                BeginInvoke(new OutMess(AddMess), mess, type);
                return;
            }
            // Example line: 14:05:09 [S] 服务已经停止!
            txtLog.AppendText(DateTime.Now.ToString("HH:mm:ss") + " [" + type + "] " + mess + "\r\n");
        }

        private void frmLive_Load(object sender, EventArgs e)
        {
            Text = staticApp.MyTitleName + " " + staticApp.MyVER;
            staticUpdate.UpdateSql();
            // Services start automatically once UpdateSql returns.
            cmdStart_Click(sender, e);
        }

        private void cmdStart_Click(object sender, EventArgs e)
        {
            if (started) return;
            string ip = txtIP.Text.Trim();
            // Non-short-circuit & makes every listener get tried even after one fails; started is
            // true only if all four start. Non-numeric port text makes int.Parse throw.
            started = staticCommand.StartListen(ip, int.Parse(txtPortC.Text))
                & staticFileIO.StartListen(ip, int.Parse(txtPortF.Text))
                & staticPi.StartListen(ip, int.Parse(txtPortP.Text))
                & staticCash.AddListen(ip, int.Parse(txtPortM.Text));
        }

        private void cmdStop_Click(object sender, EventArgs e)
        {
            Stop();
        }

        internal void Stop()
        {
            if (!started) return;
            // Cleared before stopping, so a repeated Stop returns at once.
            started = false;
            staticCommand.Stop();
            staticFileIO.Stop();
            staticPi.Stop();
            staticCash.Stop();
            Myd("服务已经停止!", "S");
        }

        internal void Exit()
        {
            Close();
        }

        private void cmdUser_Click(object sender, EventArgs e)
        {
            new frmUserAdd().ShowDialog();
        }

        private void cmdData_Click(object sender, EventArgs e)
        {
            new frmDataConnSet().ShowDialog();
            staticApp.Conn.Load();
        }

        private void cmdUpdate_Click(object sender, EventArgs e)
        {
            staticUpdate.Start();
        }

        private void cmdBrig_Click(object sender, EventArgs e)
        {
            int[] ports = { int.Parse(txtPortC.Text), int.Parse(txtPortF.Text), int.Parse(txtPortP.Text), int.Parse(txtPortM.Text) };
            if (staticUpdate.SaveIpsToBrigServer(txtIP.Text.Trim(), ports))
                MessageBox.Show("服务地址发布成功!", "发布");
            else
                MessageBox.Show("服务地址发布失败!", "发布");
        }

        private void frmLive_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!staticApp.isExit) Stop();
        }
    }
}
