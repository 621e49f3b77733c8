using System;
using System.Collections;
using System.Windows.Forms;

namespace ZALLETRA_Client
{
    //与一个用户的对话: Message|from|to|text|
    public partial class frmCashToUser : Form
    {
        private string uid;
        private string uname;

        public frmCashToUser(string uid, string uname)
        {
            InitializeComponent();
            this.uid = uid;
            this.uname = uname;
            Text = "与[ " + uname + " ]对话 - " + staticApp.MyNAME;
        }

        private void frmCashToUser_Load(object sender, EventArgs e)
        {
            // The form is registered under uid, and FormClosed removes it again.
            staticMess.CashUserFormList[uid] = this;
            ArrayList list;
            // Messages queued for uid before the form opened are taken and removed under the lock,
            // then replayed outside it.
            lock (staticMess.MessageUserList)
            {
                list = staticMess.MessageUserList[uid] as ArrayList;
                staticMess.MessageUserList.Remove(uid);
            }
            if (list != null)
                foreach (string cmd in list) RunCommand(cmd);
        }

        internal void RunCommand(string cmd)
        {
            if (IsDisposed) return;
            // Callers may be on another thread, so the call is re-posted to the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(RunCommand), cmd);
                return;
            }
            string[] d = cmd.Split('|');
            // Message|from|to|text|: the text is field 3. Other commands and shorter lines are
            // ignored.
            if (d.Length >= 4 && d[0] == "Message")
                txtHistory.AppendText("[ " + uname + " ] " + DateTime.Now.ToString("HH:mm:ss") + "\r\n    " + d[3] + "\r\n");
        }

        private void cmdSend_Click(object sender, EventArgs e)
        {
            // "|" is the field separator, so it is swapped for the full-width "｜". Blank text is
            // not sent.
            string text = txtSend.Text.Replace("|", "｜");
            if (text.Trim() == "") return;
            if (!staticMess.SendData("Message|" + staticUser.UserID + "|" + uid + "|" + text + "|"))
            {
                MessageBox.Show(staticMess.LastErrorString, "发送失败");
                return;
            }
            // The message is echoed locally only after SendData succeeds.
            txtHistory.AppendText("[ 我 ] " + DateTime.Now.ToString("HH:mm:ss") + "\r\n    " + text + "\r\n");
            txtSend.Text = "";
        }

        private void frmCashToUser_FormClosed(object sender, FormClosedEventArgs e)
        {
            staticMess.CashUserFormList.Remove(uid);
        }
    }
}
