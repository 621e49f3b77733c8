using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace ZALLETRA_Client
{
    //会议: 主持人侦听, 每个成员一个 TalkUserData; 成员连接到主持人的 ip:port
    //会议信息 talkinfo: hostuid`hostname`talkid`title`text`ip`port
    public partial class frmTalking : Form
    {
        internal string[] TalkSocketData;
        internal Hashtable UserList = new Hashtable();
        internal int Port;
        private string talkID, ip, hostUid, hostName;
        private bool isHost;
        private TcpListener listener;
        private Socket host;

        public frmTalking(string talkID, string ip, int port, string hostUid, string hostName, string title, string text)
        {
            InitializeComponent();
            this.talkID = talkID;
            this.ip = ip;
            this.hostUid = hostUid;
            this.hostName = hostName;
            Port = port;
            isHost = hostUid == staticUser.UserID;
            Text = "会议[ " + title + " ] - " + staticApp.MyNAME;
            laInfo.Text = "主持人: " + hostName + "    会议内容: " + text;
            if (isHost)
            {
                listener = new TcpListener(IPAddress.Parse(ip), port);
                listener.Start();
                // When port is 0 the system picks a free one, so Port is read back from the
                // listener; members must connect to this actual port.
                Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            }
        }

        private void frmTalking_Load(object sender, EventArgs e)
        {
            SetUserState(hostUid, "ON", hostName);
            try
            {
                if (isHost)
                    new Thread(new ThreadStart(Accepting)) { IsBackground = true }.Start();
                else
                {
                    host = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    host.Connect(new IPEndPoint(IPAddress.Parse(ip), Port));
                    // Joining must come before Receiving starts; the host only registers a member
                    // from this first message.
                    host.Send(Encoding.Default.GetBytes("JoinTalk|" + staticUser.UserID + "|" + staticUser.UserName + "|"));
                    new Thread(new ThreadStart(Receiving)) { IsBackground = true }.Start();
                }
            }
            catch (Exception ex)
            {
                ShowMessage("[系统信息]无法进入会议: " + ex.Message);
            }
        }

        //主持人: JoinTalk|uid|name| 之后由 TalkUserData 处理
        private void Accepting()
        {
            while (true)
            {
                Socket s;
                try
                {
                    // Once FormClosed stops the listener, AcceptSocket throws, and returning here
                    // ends the accept thread.
                    s = listener.AcceptSocket();
                }
                catch
                {
                    return;
                }
                byte[] buf = new byte[1024];
                // A single Receive is taken as the whole JoinTalk message, which has no line
                // ending. A connection closed before sending reads 0 bytes, gives one empty field
                // and is dropped.
                string[] d = Encoding.Default.GetString(buf, 0, s.Receive(buf)).Split('|');
                if (d.Length < 3 || d[0] != "JoinTalk")
                {
                    s.Close();
                    continue;
                }
                TalkUserData td = new TalkUserData();
                td.UserID = d[1];
                td.UserName = d[2];
                td.socket = s;
                td.My = this;
                td.UserList = UserList;
                // A member joining again with the same UserID replaces the earlier entry.
                lock (UserList) UserList[td.UserID] = td;
                SetUserState(td.UserID, "ON", td.UserName);
                ShowMessage("[系统信息]会员[ " + td.UserName + " ]进入会议!");
                // The list starts with the host, then every member, for example "h1`Ann,u2`Bob".
                // Receiving parses it back, so '`' and ',' separate the fields.
                string users = hostUid + "`" + hostName;
                foreach (DictionaryEntry v in UserList)
                    if (v.Value != null) users += "," + ((TalkUserData)v.Value).UserID + "`" + ((TalkUserData)v.Value).UserName;
                // This is broadcast after the new member is added, so the newcomer also receives
                // the full list.
                SendToAll("TalkUsers|" + users);
                td.Start();
            }
        }

        //成员: 主持人送来的每一行
        private void Receiving()
        {
            byte[] buf = new byte[4096];
            try
            {
                int n;
                while ((n = host.Receive(buf)) > 0)
                {
                    foreach (string line in Encoding.Default.GetString(buf, 0, n).Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] ss = line.Split('|');
                        // Each length check guards the indexes used; unknown or short lines are
                        // ignored.
                        if (ss[0] == "Talking" && ss.Length >= 4)
                            ShowMessage("[ " + ss[2] + " ]对[ " + (ss[1] == "ALL" ? "大家" : "我") + " ]说:\r\n    " + ss[3]);
                        else if (ss[0] == "SendFileMess" && ss.Length >= 5)
                            ShowFileMessage(ss[1], line);
                        else if (ss[0] == "PublicMessage" && ss.Length >= 4)
                            ShowPublicMessage(ss[2], ss[3]);
                        else if (ss[0] == "TalkOFF" && ss.Length >= 2)
                            SetUserState(ss[1], "OFF");
                        else if (ss[0] == "TalkUsers" && ss.Length >= 2)
                        {
                            foreach (string u in ss[1].Split(','))
                                if (u.Split('`').Length == 2) SetUserState(u.Split('`')[0], "ON", u.Split('`')[1]);
                        }
                        else if (ss[0] == "Error" && ss.Length >= 2)
                            ShowMessage("[系统信息]" + ss[1]);
                    }
                }
            }
            catch { }
            // This is reached when the host closes the connection or the socket fails, including
            // when this form closes it.
            ShowMessage("[系统信息]会议已经结束!");
        }

        private void SendToAll(string mess)
        {
            lock (UserList)
                foreach (object v in UserList.Values)
                    if (v != null) ((TalkUserData)v).SendMess(mess);
        }

        private bool SendToHost(string mess)
        {
            try
            {
                host.Send(Encoding.Default.GetBytes(mess + "\r\n"));
                return true;
            }
            catch (Exception e)
            {
                ShowMessage("[系统信息]发送失败: " + e.Message);
                return false;
            }
        }

        private string Selected()
        {
            string item = lstUsers.SelectedItem as string;
            // Rows are "uid name state", so the first field is the uid. The result is "" when
            // nothing is selected.
            return item == null ? "" : item.Split(' ')[0];
        }

        private void cmdSendAll_Click(object sender, EventArgs e)
        {
            // '|' becomes the full-width '｜' so typed text cannot add fields to the pipe-separated
            // message.
            string text = txtSend.Text.Replace("|", "｜");
            if (text.Trim() == "") return;
            if (isHost) SendToAll("Talking|ALL|" + staticUser.UserName + "|" + text);
            else if (!SendToHost("Talking|ALL|" + staticUser.UserName + "|" + text)) return;
            ShowMessage("[ 我 ]对[ 大家 ]说:\r\n    " + text);
            txtSend.Text = "";
        }

        private void cmdSendOne_Click(object sender, EventArgs e)
        {
            string to = Selected();
            string text = txtSend.Text.Replace("|", "｜");
            // Sending to nobody, to oneself, or sending blank text is ignored.
            if (to == "" || to == staticUser.UserID || text.Trim() == "") return;
            if (isHost)
            {
                TalkUserData td = UserList[to] as TalkUserData;
                if (td == null) return;
                td.SendMess("Talking|" + to + "|" + staticUser.UserName + "|" + text);
            }
            else if (!SendToHost("Talking|" + (to == hostUid ? "AdminUser" : to) + "|" + staticUser.UserName + "|" + text)) return;
            ShowMessage("[ 我 ]对[ " + lstUsers.SelectedItem + " ]说:\r\n    " + text);
            txtSend.Text = "";
        }

        //会议公告: PublicMessage|All|uid|text, 成员发给主持人, 由主持人的 TalkUserData 转给所有成员
        private void cmdPublic_Click(object sender, EventArgs e)
        {
            string text = txtSend.Text.Replace("|", "｜");
            if (text.Trim() == "") return;
            string mess = "PublicMessage|All|" + staticUser.UserID + "|" + text;
            if (isHost) SendToAll(mess);
            else if (!SendToHost(mess)) return;
            ShowPublicMessage(staticUser.UserID, text);
            txtSend.Text = "";
        }

        //会议文件: 上传后发出 SendFileMess|收件人|flag|fid|文件名|
        private void cmdFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog od = new OpenFileDialog();
            if (od.ShowDialog() != DialogResult.OK || !File.Exists(od.FileName)) return;
            string fid = "F" + Guid.NewGuid().ToString("N");
            if (!staticNet.SendTalkFileToServer(talkID, fid, od.FileName))
            {
                MessageBox.Show(staticNet.LastErrorString, "发送文件失败");
                return;
            }
            // Fields after the command are recipient|0|fid|name|, so the file name lands at index
            // 4. For example, "SendFileMess|u1|0|Fab..|a.txt|" gives d[4] = "a.txt".
            string mess = "|0|" + fid + "|" + Path.GetFileName(od.FileName) + "|";
            if (isHost) SendToAll("SendFileMess|" + staticUser.UserID + mess);
            else SendToHost("SendFileMess|ALL" + mess);
            ShowFileMessage(staticUser.UserID, "SendFileMess|" + staticUser.UserID + mess);
        }

        //从其他线程转到窗口的线程; 窗口关闭以后不再显示
        private bool Elsewhere(Delegate d, params object[] args)
        {
            // Returning true after disposal makes callers drop the update instead of touching
            // disposed controls.
            if (IsDisposed) return true;
            if (!InvokeRequired) return false;
            try
            {
                // BeginInvoke does not wait for the UI thread, so worker threads never block on
                // it. While the form is closing its handle can be gone; that exception is ignored
                // and the update is dropped.
                BeginInvoke(d, args);
            }
            catch (InvalidOperationException) { }
            return true;
        }

        internal void ShowMessage(string mess)
        {
            if (Elsewhere(new Action<string>(ShowMessage), mess)) return;
            txtHistory.AppendText(DateTime.Now.ToString("HH:mm:ss") + " " + mess + "\r\n");
        }

        internal void ShowFileMessage(string uid, string cmd)
        {
            if (Elsewhere(new Action<string, string>(ShowFileMessage), uid, cmd)) return;
            string[] d = cmd.Split('|');
            LinkLabel link = new LinkLabel();
            link.AutoSize = true;
            // cmd must have at least five fields; Receiving checks this before calling.
            link.Text = d[4];
            // The whole command is kept so a click can pass it to RunningCmdFromLinkLabel.
            link.Tag = cmd;
            link.LinkClicked += new LinkLabelLinkClickedEventHandler(link_LinkClicked);
            pnlFiles.Controls.Add(link);
            ShowMessage("[ " + uid + " ]发送文件: " + d[4]);
        }

        private void link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            staticMess.RunningCmdFromLinkLabel(((LinkLabel)sender).Tag.ToString(), talkID);
        }

        internal void ShowPublicMessage(string uid, string mess)
        {
            ShowMessage("[公告][ " + uid + " ]: " + mess);
        }

        internal void SetUserState(string uid, string state)
        {
            SetUserState(uid, state, "");
        }

        private void SetUserState(string uid, string state, string name)
        {
            if (Elsewhere(new Action<string, string, string>(SetUserState), uid, state, name)) return;
            for (int i = 0; i < lstUsers.Items.Count; i++)
            {
                string[] item = lstUsers.Items[i].ToString().Split(' ');
                if (item[0] != uid) continue;
                // An empty name, as from TalkOFF, keeps the name already shown.
                lstUsers.Items[i] = uid + " " + (name == "" ? item[1] : name) + " " + state;
                return;
            }
            // An unknown uid is appended; with an empty name the row reads "uid  OFF".
            lstUsers.Items.Add(uid + " " + name + " " + state);
        }

        private void frmTalking_FormClosed(object sender, FormClosedEventArgs e)
        {
            staticMess.CashUserFormList.Remove(talkID);
            if (isHost)
            {
                // Stopping the listener ends the Accepting loop.
                listener.Stop();
                ArrayList all = new ArrayList();
                // The members are copied under the lock and stopped outside it, so the lock is not
                // held while each connection shuts down.
                lock (UserList) all.AddRange(UserList.Values);
                foreach (object v in all)
                    if (v != null) ((TalkUserData)v).Stop();
            }
            else if (host != null)
            {
                SendToHost("OutTalk|" + staticUser.UserID + "|");
                host.Close();
            }
        }
    }
}
