using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace ZALLETRA_Client
{
    //主窗口: 群组与用户, 公告, 文件夹与文件, 对话, 会议, 签名, 邮件
    public partial class frmTable : Form
    {
        private Timer timer = new Timer();
        private string mailAttach = "";

        public frmTable()
        {
            InitializeComponent();
            Text = staticUser.UserName + " - " + staticApp.MyNAME + " " + staticApp.MyVER;
        }

        private void frmTable_Load(object sender, EventArgs e)
        {
            foreach (string t in staticApp.UserListTables)
            {
                // Each table record is id<.L.>name<.L.>users. Records with fewer than 3 parts are
                // skipped.
                string[] d = t.Split(new string[] { "<.L.>" }, StringSplitOptions.None);
                if (d.Length < 3) continue;
                TreeNode table = tvUsers.Nodes.Add(d[0], d[1]);
                // Tags Tables and Users tell groups from users. cmdChat accepts only Users.
                table.Tag = "Tables";
                // Users are separated by commas as uid`name`state. Only ON shows black; anything
                // else is gray.
                foreach (string u in d[2].Split(','))
                {
                    string[] ud = u.Split('`');
                    if (ud.Length < 3) continue;
                    // Node Name is the uid, which timer_Tick finds with Nodes.Find and cmdChat
                    // reads.
                    TreeNode user = table.Nodes.Add(ud[0], ud[1]);
                    user.Tag = "Users";
                    user.ForeColor = ud[2] == "ON" ? Color.Black : Color.Gray;
                }
                table.Expand();
            }
            string[][] dirs = { new[] { "NewNotReadFile", "新文件" }, new[] { "NewNotPiFile", "待批文件" }, new[] { "MyReadFile", "已读文件" },
                new[] { "MyPiFile", "已批文件" }, new[] { "MyOwerFile", "我发的文件" }, new[] { "MyProFile", "我的文件夹" } };
            foreach (string[] d in dirs) tvDirs.Nodes.Add(d[0], d[1]);
            string[] n = staticUser.NotData;
            // Needs at least 7 fields. int.Parse throws if field 1, 2, 5 or 6 is not a number.
            if (n.Length >= 7)
                laState.Text = "未读文件: " + int.Parse(n[1]) + "    待批文件: " + int.Parse(n[2]) + "    未读公告: " + int.Parse(n[5]) + "    未读邮件: " + int.Parse(n[6]);
            // A failed connection only warns, and the form still loads.
            if (!staticMess.CashStart()) MessageBox.Show(staticMess.LastErrorString, "无法连接消息服务器");
            staticGG.Load();
            // Index 0 is NOREAD. cmbMailBox.Text is sent as the mailbox name.
            cmbMailBox.SelectedIndex = 0;
            timer.Interval = 1000;
            timer.Tick += new EventHandler(timer_Tick);
            timer.Start();
        }

        //新的公告, 以及还没有打开对话窗口的消息
        private void timer_Tick(object sender, EventArgs e)
        {
            // Reloads only when the count differs from the tree.
            if (staticGG.Gid.Count != tvGG.Nodes.Count) staticGG.Load(tvGG);
            ArrayList from;
            // Keys are copied under the lock so the loop below does not hold it while opening
            // windows.
            lock (staticMess.MessageUserList) from = new ArrayList(staticMess.MessageUserList.Keys);
            foreach (string uid in from)
            {
                TreeNode[] nodes = tvUsers.Nodes.Find(uid, true);
                // Only senders without a window get one. The uid is shown as the name when the
                // user is not in the tree.
                if (!staticMess.CashUserFormList.ContainsKey(uid)) new frmCashToUser(uid, nodes.Length > 0 ? nodes[0].Text : uid).Show();
            }
        }

        private void tvGG_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Tag holds the text, and each <.L.> is shown as a blank line.
            MessageBox.Show(e.Node.Tag.ToString().Replace("<.L.>", "\r\n\r\n"), "公告");
            staticGG.Read(e.Node.Name, staticUser.UserID);
            e.Node.ForeColor = Color.Gray;
        }

        //GetDirAndFileList|uid|did|路径|模式|页 的回答: ...|子文件夹|文件|页|总数|
        private void tvDirs_AfterSelect(object sender, TreeViewEventArgs e)
        {
            string[] d = staticNet.GetDataFromServer("GetDirAndFileList|" + staticUser.UserID + "|" + e.Node.Name + "|" + e.Node.FullPath + "|0|0|").Split('|');
            // Needs at least 8 fields and OK. d[4] holds folders and d[5] files, separated by
            // <.R.>.
            if (d.Length < 8 || d[1] != "OK")
            {
                MessageBox.Show(staticNet.LastErrorString, "读取文件夹出错");
                return;
            }
            // Children are rebuilt on every select.
            e.Node.Nodes.Clear();
            foreach (string dir in d[4].Split(new string[] { "<.R.>" }, StringSplitOptions.RemoveEmptyEntries))
                e.Node.Nodes.Add(dir.Split('`')[0], dir.Split('`')[1]);
            lvFiles.Items.Clear();
            foreach (string f in d[5].Split(new string[] { "<.R.>" }, StringSplitOptions.RemoveEmptyEntries))
            {
                // File fields are 0 id, 1 name, 2 size and 4 date.
                string[] a = f.Split('`');
                ListViewItem item = lvFiles.Items.Add(a[0], a[1], "");
                item.SubItems.Add(a[2]);
                item.SubItems.Add(a[4]);
                // Tag keeps the folder name, the path and the raw record for staticFile.
                item.Tag = "Files|" + e.Node.Name + "|" + e.Node.FullPath + "|" + f;
            }
        }

        private void cmdOpen_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in lvFiles.SelectedItems)
                if (staticFile.OpenUsersFile(item, true, "") == 0) MessageBox.Show(staticFile.LastErrorString, item.Text);
        }

        //选中文件的批示记录: GetFilePisData|OK|fid|pid`fid`ptype`fname`pdatetime`puid`...`pdata`...`pMd5`,...
        private void cmdPis_Click(object sender, EventArgs e)
        {
            lvPis.Items.Clear();
            if (lvFiles.SelectedItems.Count == 0) return;
            // Only the first selected file is asked about, on ServerPiPort.
            string[] d = staticNet.GetDataFromServer("GetFilePisData|" + lvFiles.SelectedItems[0].Name + "|" + staticUser.UserID + "|", staticNet.ServerPiPort).Split('|');
            if (d.Length < 4 || d[1] != "OK")
            {
                MessageBox.Show(d.Length > 2 ? d[2] : staticNet.LastErrorString, "批示记录");
                return;
            }
            foreach (string r in d[3].Split(','))
            {
                string[] p = r.Split('`');
                // Rows with fewer than 16 fields are skipped. Tag keeps field 15 for the image
                // lookup.
                if (p.Length < 16) continue;
                ListViewItem item = lvPis.Items.Add(p[0], p[5], "");
                item.SubItems.Add(p[4]);
                item.SubItems.Add(p[9]);
                item.Tag = p[15];
            }
        }

        //批示人的签名图像
        private void lvPis_DoubleClick(object sender, EventArgs e)
        {
            if (lvPis.SelectedItems.Count == 0) return;
            ListViewItem item = lvPis.SelectedItems[0];
            Image img = staticFile.GetUserPiImageFromServerOrUsb(item.Name, item.Text, item.Tag.ToString());
            if (img == null) MessageBox.Show(staticFile.LastErrorString, "批示图像");
            else new frmPicture(img).Show();
        }

        private void cmdSaveAs_Click(object sender, EventArgs e)
        {
            // Saves the checked files, not the selected ones. The first checked name is the
            // default file name.
            ListViewItem[] items = new ListViewItem[lvFiles.CheckedItems.Count];
            lvFiles.CheckedItems.CopyTo(items, 0);
            if (items.Length == 0) return;
            SaveFileDialog sd = new SaveFileDialog();
            sd.FileName = items[0].Text;
            if (sd.ShowDialog() == DialogResult.OK) staticFile.SaveAsFileFromLV(sd.FileName, items);
        }

        //上传打开后改过的文件 (Temp 目录中的副本)
        private void cmdUpload_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in lvFiles.SelectedItems)
            {
                string pl = staticApp.AppPath + "Users\\" + staticUser.UserID + "\\Temp\\" + item.Text;
                MessageBox.Show(staticFile.SendFileToServer(pl, item.Name) ? "上传成功!" : staticFile.LastErrorString, item.Text);
            }
        }

        private void cmdChat_Click(object sender, EventArgs e)
        {
            TreeNode node = tvUsers.SelectedNode;
            // Nothing happens for a group, no selection or the user's own node.
            if (node == null || node.Tag.ToString() != "Users" || node.Name == staticUser.UserID) return;
            // An open window is brought forward instead of opening a second one.
            if (staticMess.CashUserFormList.ContainsKey(node.Name)) ((Form)staticMess.CashUserFormList[node.Name]).Activate();
            else new frmCashToUser(node.Name, node.Text).Show();
        }

        //选中的用户, 以及选中的群组中的每个用户
        private Hashtable CheckedUsers()
        {
            Hashtable users = staticMess.GetUserListFromTvUsersChecked(tvUsers);
            // Keys are uids, so a user both checked and in a checked group is counted once.
            foreach (DictionaryEntry u in staticMess.GetUserListFromTvTablesChecked(tvUsers)) users[u.Key] = u.Value;
            return users;
        }

        //会议: 主持人的 frmTalking 侦听, 再向选中的用户发出 CreateTalk
        private void cmdTalk_Click(object sender, EventArgs e)
        {
            Hashtable users = CheckedUsers();
            // The host is not invited. With only the host checked, the count is 0.
            users.Remove(staticUser.UserID);
            if (users.Count == 0)
            {
                MessageBox.Show("请选中参加会议的用户!", "会议");
                return;
            }
            string ip;
            // Connecting a UDP socket sends nothing. It only picks the local address that routes
            // to the server, so port 1 carries no data.
            using (Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                s.Connect(IPAddress.Parse(staticNet.ServerIP), 1);
                ip = ((IPEndPoint)s.LocalEndPoint).Address.ToString();
            }
            string talkID = "T" + Guid.NewGuid().ToString("N");
            string title = staticUser.UserName + "的会议";
            string text = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            frmTalking talk = new frmTalking(talkID, ip, 0, staticUser.UserID, staticUser.UserName, title, text);
            // Registered under talkID, so timer_Tick does not open a chat window for that key.
            staticMess.CashUserFormList[talkID] = talk;
            talk.Show();
            string[] uids = new string[users.Count];
            users.Keys.CopyTo(uids, 0);
            // Fields are joined with ` and the command with |, so names and titles must hold
            // neither.
            string info = string.Join("`", new string[] { staticUser.UserID, staticUser.UserName, talkID, title, text, ip, talk.Port.ToString() });
            talk.ShowMessage("[系统信息]" + staticNet.GetDataFromServer("CreateTalk|" + staticUser.UserID + "|" + string.Join("`", uids) + "|" + info + "|"));
        }

        private void cmdKey_Click(object sender, EventArgs e)
        {
            Image img = staticFile.GetUsbKeyImageFromServerOrUsb(staticUser.UserID, staticUser.UsbKey);
            if (img == null) MessageBox.Show(staticNet.LastErrorString, "没有签名图像");
            else new frmPicture(img).ShowDialog();
        }

        private string MailPath(string eid)
        {
            string p = staticApp.AppPath + "Users\\" + staticUser.UserID + "\\Mail\\" + eid + "\\";
            // No error if the folder exists. The path ends with a backslash for appending names.
            Directory.CreateDirectory(p);
            return p;
        }

        //GetMailList|uid|邮箱|页 的回答: ...|eid<.L.>日期<.L.>标题<.L.>发件人<.L.>收件人<.L.>附件数...<.R.>...|页<.L.>页数|
        private void cmdMailList_Click(object sender, EventArgs e)
        {
            lvMail.Items.Clear();
            string[] d = staticNet.GetDataFromServer("GetMailList|" + staticUser.UserID + "|" + cmbMailBox.Text + "|0|").Split('|');
            if (d.Length < 4 || d[1] != "OK") return;
            // Row fields are 0 eid, 1 date, 2 title, 3 sender and 5 attachment count.
            foreach (string row in d[3].Split(new string[] { "<.R.>" }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] m = row.Split(new string[] { "<.L.>" }, StringSplitOptions.None);
                ListViewItem item = lvMail.Items.Add(m[0], m[2], "");
                item.SubItems.Add(m[3]);
                item.SubItems.Add(m[1]);
                item.SubItems.Add(m[5]);
            }
        }

        private void lvMail_DoubleClick(object sender, EventArgs e)
        {
            if (lvMail.SelectedItems.Count == 0) return;
            ListViewItem item = lvMail.SelectedItems[0];
            string path = MailPath(item.Name);
            // Splitting runs only after the download succeeded.
            if (!staticNet.GetEMailFileFromServer(item.Name, path + item.Name + ".MAL") || !staticFile.SplitEMailToMore(path, item.Name))
            {
                MessageBox.Show(staticNet.LastErrorString, "读取邮件失败");
                return;
            }
            txtMailTitle.Text = item.Text;
            txtMailText.Text = staticFile.ReadFile(path + "DATA");
            laAttach.Text = "附件在: " + path;
            // The state changes only for mail opened from NOREAD.
            if (cmbMailBox.Text == "NOREAD")
                staticNet.GetDataFromServer("SetEMailState|" + staticUser.UserID + "|" + item.Name + "|NOREAD|READ|");
        }

        private void cmdAttach_Click(object sender, EventArgs e)
        {
            OpenFileDialog od = new OpenFileDialog();
            // Cancelling the dialog clears the attachment.
            mailAttach = od.ShowDialog() == DialogResult.OK ? od.FileName : "";
            laAttach.Text = mailAttach;
        }

        //写邮件: INFO, DATA, 附件合成一个文件上传, 再发布给选中的用户
        private void cmdMailSend_Click(object sender, EventArgs e)
        {
            Hashtable users = CheckedUsers();
            if (users.Count == 0 || txtMailTitle.Text.Trim() == "")
            {
                MessageBox.Show("请填写标题并选中收件人!", "邮件");
                return;
            }
            string[] uids = new string[users.Count];
            users.Keys.CopyTo(uids, 0);
            string r = SendMail(uids, txtMailTitle.Text, txtMailText.Text, mailAttach);
            MessageBox.Show(r, "邮件");
            // Fields are cleared only on an OK reply, so a failed send keeps them for another try.
            if (r.StartsWith("SendEmail|OK|")) mailAttach = laAttach.Text = txtMailTitle.Text = txtMailText.Text = "";
        }

        internal string SendMail(string[] uids, string title, string text, string attach)
        {
            string eid = "E" + Guid.NewGuid().ToString("N");
            string path = MailPath(eid);
            // A missing attachment file sends the mail without one.
            bool fj = attach != "" && File.Exists(attach);
            // A | in the title becomes ｜ because info goes inside the |-separated SendEmail
            // command; "a|b" is sent as "a｜b". Field 10 is the attachment flag and field 11 its
            // name.
            string[] info = { "EML@BELVENIX", eid, staticUser.UserID, string.Join(",", uids), DateTime.Now.ToString(), title.Replace("|", "｜"),
                "", "", "", "", fj ? "1" : "0", fj ? Path.GetFileName(attach) : "" };
            // INFO goes through staticApi.JiaMi, while DATA is saved as is. Encoding.Default is
            // the system code page.
            staticFile.SaveFile(path + "INFO", System.Text.Encoding.Default.GetBytes(staticApi.JiaMi(string.Join("<.L.>", info))), true);
            staticFile.SaveFile(path + "DATA", System.Text.Encoding.Default.GetBytes(text), true);
            // With an attachment, it is stored as FJ0.FJ, overwriting any earlier copy.
            if (fj) File.Copy(attach, path + "FJ0.FJ", true);
            staticFile.MakeEmailToOneFile(eid, path, info);
            // The .MAL file is uploaded before SendEmail announces it. On failure the error text
            // is returned, so the form keeps its fields.
            if (!staticNet.SendEMailFileToServer(eid, path + eid + ".MAL")) return staticNet.LastErrorString;
            return staticNet.GetDataFromServer("SendEmail|" + eid + "|" + string.Join("<.L.>", info) + "|SEND|");
        }

        //Mono 在其他线程调用 Application.Exit 时只有 FormClosing, 没有 FormClosed
        private void frmTable_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The timer stops first so no tick opens windows while the message link closes.
            timer.Stop();
            staticMess.CashClose();
        }
    }
}
