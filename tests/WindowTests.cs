using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Server = PelleTro;
using Client = ZALLETRA_Client;

//the client's windows
public class WindowTests
{
    public WindowTests() { Env.Start(); }

    /// <summary>
    /// searches nested controls too; a name with no match throws.
    /// </summary>
    static Control C(Form f, string name) { return f.Controls.Find(name, true)[0]; }

    [Fact]
    public void MessageBoxClosesAsNoWhenTimeRunsOut()
    {
        // the last argument is the time in seconds before the box closes.
        var mb = new Client.frmMessageBox("会议邀请", "会议", 1);
        DateTime start = DateTime.Now;
        mb.ShowDialog();
        Assert.Equal(DialogResult.No, (DialogResult)mb.Tag);
        // the box stays open at least its one second.
        Assert.True(DateTime.Now - start >= TimeSpan.FromSeconds(1));
        var yes = new Client.frmMessageBox("会议邀请", "会议", 10);
        Env.Invoke(yes, "cmdYes_Click");
        Assert.Equal(DialogResult.Yes, (DialogResult)yes.Tag);
    }

    [Fact]
    public void NetSettingsAreSavedForTheNextStart()
    {
        var f = new Client.frmNetSet();
        f.Show();
        C(f, "txtPortM").Text = "3999";
        Env.Invoke(f, "cmdOK_Click");
        // cleared so the value checked next can only come from the saved file.
        Client.staticNet.ServerMessPort = 0;
        Assert.True(Client.staticApp.LoadServerNetData());
        Assert.Equal(3999, Client.staticNet.ServerMessPort);
        Assert.Equal(Env.Port, Client.staticNet.ServerPort);
        // the message port is set back for the other tests; with the file gone, loading fails.
        Client.staticNet.ServerMessPort = Env.Port + 3;
        File.Delete(Env.Root + "client/NetSet.bin");
        Assert.False(Client.staticApp.LoadServerNetData());
    }

    [Fact]
    public void LoginRefusesWrongPasswordAndKeepsSavedLogin()
    {
        // no user from earlier tests may be logged in.
        Client.staticUser.Clear();
        var f = new Client.frmLogin();
        C(f, "txtUid").Text = "u1";
        C(f, "txtPass").Text = "bad";
        using (var boxes = new Boxes())
        {
            Env.Invoke(f, "cmdOK_Click");
            Assert.Contains("登录失败", boxes.ToString());
        }
        Assert.False(Client.staticUser.LoginOK);
        C(f, "txtPass").Text = "p1";
        ((CheckBox)C(f, "chkSave")).Checked = true;
        Env.Invoke(f, "cmdOK_Click");
        Assert.True(Client.staticUser.LoginOK);
        // the password is not stored as typed.
        Assert.NotEqual("p1", File.ReadAllText(Env.Root + "client/SAD.bin").Split('|')[1]);
        Assert.Equal("张三", Client.staticUser.UserName);
        var again = new Client.frmLogin();
        // a new login window fills in the saved password.
        Assert.Equal("p1", C(again, "txtPass").Text);
        Env.Invoke(again, "cmdCancel_Click");
        // cancelling leaves no user logged in.
        Assert.Equal("", Client.staticUser.UserID);
    }

    [Fact]
    public void MainWindowShowsGroupsAnnouncementsFilesAndChats()
    {
        string fid = ServerTests.NewFile("u1", "Fw" + Guid.NewGuid().ToString("N"));
        Env.As("u1", "p1");
        File.WriteAllText(Env.Root + "client/w.txt", "周报");
        Assert.True(Client.staticNet.SendFileToServer(Env.Root + "client/w.txt", fid));
        Env.Sql("insert into GongGaoLib (gid,gtitle,gtext,gdate) values ('gw','停电','周六停电',getdate())");
        Env.Sql("insert into GongGaoNoReadLib (gid,uid) values ('gw','u2')");
        Env.As("u2", "p2");
        Client.staticFile.CreateUserDirs("u2");
        Client.staticApp.GetUserListTablesFromServer();
        using (Socket u1 = Raw.Open(Env.Port + 3, "HelloZalletraCashServer|Cw|u1|张三|ON|"))
        {
            var main = MainWindow();
            var users = (TreeView)C(main, "tvUsers");
            Assert.Contains(users.Nodes.Cast<TreeNode>(), t => (string)t.Tag == "Tables" && t.Nodes.ContainsKey("u1") && t.Nodes["u1"].Text == "张三");
            var gg = (TreeView)C(main, "tvGG");
            // announcements arrive on the message connection, so the window is pumped until one
            // shows.
            Assert.True(Env.Pump(() => gg.Nodes.ContainsKey("gw")));
            Assert.Equal("停电", gg.Nodes["gw"].Text);
            var dirs = (TreeView)C(main, "tvDirs");
            dirs.SelectedNode = dirs.Nodes["NewNotReadFile"];
            var files = (ListView)C(main, "lvFiles");
            // file items are keyed by file id.
            Assert.Equal("报告.txt", files.Items[fid].Text);
            Assert.StartsWith("Files|NewNotReadFile|", (string)files.Items[fid].Tag);
            files.Items[fid].Selected = true;
            using (var boxes = new Boxes())
            {
                Env.Invoke(main, "cmdOpen_Click");
                // opening downloads the file into u2's folder under its id.
                Assert.True(File.Exists(Env.Root + "client/Users/u2/" + fid), boxes.ToString());
                Directory.CreateDirectory(Env.Root + "client/saveas");
                Client.staticFile.SaveAsFileFromLV(Env.Root + "client/saveas/x", new[] { files.Items[fid] });
                // the file keeps its own name; only the folder of the given path is used.
                Assert.True(File.Exists(Env.Root + "client/saveas/报告.txt"));
                Client.staticFile.SaveAsFileFromLV(Env.Root + "client/saveas/x", new[] { files.Items[fid] });
                Env.Invoke(main, "cmdUpload_Click");
                // an unchanged file is not uploaded again.
                Assert.Contains("文件没有经过改变,不用上传!", boxes.ToString());
            }
            u1.Send(System.Text.Encoding.Default.GetBytes("Message|u1|u2|在吗|"));
            // an incoming message opens a chat window keyed by its sender.
            Assert.True(Env.Pump(() => Client.staticMess.CashUserFormList.ContainsKey("u1")));
            var chat = (Client.frmCashToUser)Client.staticMess.CashUserFormList["u1"];
            Assert.True(Env.Pump(() => C(chat, "txtHistory").Text.Contains("在吗")));
            C(chat, "txtSend").Text = "在";
            Env.Invoke(chat, "cmdSend_Click");
            Assert.Equal("Message|u2|u1|在|", Raw.Read(u1));
            chat.Close();
            main.Close();
        }
    }

    //the selected file's approval records are listed, each one's image opens, a wrong MD5 shows the error
    [Fact]
    public void ApprovalRecordsOfTheSelectedFileShowTheirImages()
    {
        string fid = ServerTests.NewFile("u1", "Fi" + Guid.NewGuid().ToString("N"));
        string[] pids = { "P" + Guid.NewGuid().ToString("N"), "P" + Guid.NewGuid().ToString("N"), "P" + Guid.NewGuid().ToString("N") };
        for (int i = 0; i < 3; i++)
        {
            // widths 30, 40 and 50, so each opened image can be told apart.
            using (var bmp = new Bitmap(30 + i * 10, 12)) ClientTests.SendPiImage(pids[i], bmp);
            // the third record gets a wrong MD5 for its image.
            string md5 = i == 2 ? "BADMD5" : Server.staticSystem.GetFileMd5(Server.staticApp.GetUserUsbKeyFileDir() + "Pis.u1." + pids[i] + ".0x99");
            Assert.Equal("CreateFilePiData|OK", System.Text.Encoding.Default.GetString(Raw.Exchange(Env.Port + 2, "CreateFilePiData|u1|Ku1|" + pids[i] + "`" + fid
                + "`同意`报告.txt`2026-12-02 09:0" + i + ":00`u1``u2`" + i + "`批示" + i + "`否`False`pic`fmd5`Ku1`" + md5)));
        }
        Env.As("u2", "p2");
        Client.staticFile.CreateUserDirs("u2");
        Client.staticApp.GetUserListTablesFromServer();
        using (var boxes = new Boxes())
        {
            var main = MainWindow();
            var dirs = (TreeView)C(main, "tvDirs");
            dirs.SelectedNode = dirs.Nodes["NewNotReadFile"];
            Assert.True(((ListView)C(main, "lvFiles")).Items.ContainsKey(fid), boxes.ToString());
            ((ListView)C(main, "lvFiles")).Items[fid].Selected = true;
            var pis = (ListView)C(main, "lvPis");
            Env.Invoke(main, "cmdPis_Click");
            Assert.True(pis.Items.Count == 3, boxes.ToString());
            // listed in order, each with its sender and the text in sub-item 2.
            Assert.Equal(new[] { "u1 批示0", "u1 批示1", "u1 批示2" }, pis.Items.Cast<ListViewItem>().Select(it => it.Text + " " + it.SubItems[2].Text));
            for (int i = 0; i < 3; i++)
            {
                pis.SelectedItems.Clear();
                pis.Items[pids[i]].Selected = true;
                Env.Invoke(main, "lvPis_DoubleClick");
            }
            var shown = Application.OpenForms.OfType<Client.frmPicture>().ToList();
            // only the first two images open; the third fails its check.
            Assert.Equal(new[] { 30, 40 }, shown.Select(f => Env.Field<PictureBox>(f, "picImage").Image.Width));
            Assert.Contains("批示图像:Error|校验码不正确!", boxes.ToString());
            shown.ForEach(f => f.Close());
            main.Close();
        }
    }

    //mail and meetings go to every user of each checked group, also where two groups share a user
    [Fact]
    public void CheckedGroupsReceiveMailAndMeetingInvitations()
    {
        // u2's group tg holds u1, whom the built-in group holds too.
        Env.Sql("insert into TableUsersLib (ulid,tid,tname,uid,tuid,tuname) values ('tgu1','tg','项目组','u2','u1','张三')");
        Env.As("u2", "p2");
        Client.staticFile.CreateUserDirs("u2");
        Client.staticApp.GetUserListTablesFromServer();
        using (Socket u1 = Raw.Open(Env.Port + 3, "HelloZalletraCashServer|Cg|u1|张三|ON|"))
        using (var boxes = new Boxes())
        {
            var main = MainWindow();
            var users = (TreeView)C(main, "tvUsers");
            users.Nodes["systable"].Checked = true;
            users.Nodes["tg"].Checked = true;
            C(main, "txtMailTitle").Text = "群组通知";
            C(main, "txtMailText").Text = "明天放假";
            Env.Invoke(main, "cmdMailSend_Click");
            Assert.Contains("SendEmail|OK|", boxes.ToString());
            Assert.Contains("<.L.>群组通知<.L.>u2<.L.>", Env.Ask("GetMailList|u1|NOREAD|0|"));
            Env.Invoke(main, "cmdTalk_Click");
            // the invitation reaches u1 with u2's record and a meeting id starting with T.
            Assert.StartsWith("CreateTalk|u2||u2`李四`T", Raw.Read(u1));
            foreach (Form f in Application.OpenForms.OfType<Client.frmTalking>().ToList()) f.Close();
            main.Close();
        }
    }

    //the main window, once the server's one database connection is done with its announcements.
    //The program opens one message connection; here each window opens its own, and closes it again.
    static Client.frmTable MainWindow()
    {
        // set to false before each new window.
        typeof(Client.staticMess).GetField("isclosed", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
        var main = new Client.frmTable();
        main.Show();
        // never true, so this only pumps the window's messages for 500 ms.
        Env.Pump(() => false, 500);
        return main;
    }

    //a meeting of u2's and a member window that joins it
    static Client.frmTalking[] Meeting(string talkID)
    {
        Env.As("u2", "p2");
        // port 0 for the host; the member joins on the port the host got.
        var host = new Client.frmTalking(talkID, "127.0.0.1", 0, "u2", "李四", "例会", "周报");
        host.Show();
        var member = new Client.frmTalking(talkID, "127.0.0.1", host.Port, "u1", "张三", "例会", "周报");
        member.Show();
        // the member has joined once the host counts it.
        Assert.True(Env.Pump(() => host.UserList.Count == 1));
        return new[] { host, member };
    }

    //a member's notice goes to the host, who shows it and hands it to the others; the host's reaches the members
    [Fact]
    public void MeetingNoticeGoesThroughTheHostToEveryMember()
    {
        Client.frmTalking[] m = Meeting("Tn");
        using (Socket other = Raw.Open(m[0].Port, "JoinTalk|u3|王五|"))
        {
            Assert.True(Env.Pump(() => m[0].UserList.Count == 2));
            C(m[1], "txtSend").Text = "三点开会";
            Env.Invoke(m[1], "cmdPublic_Click");
            Assert.Contains("[公告][ u2 ]: 三点开会", C(m[1], "txtHistory").Text);
            Assert.True(Env.Pump(() => C(m[0], "txtHistory").Text.Contains("[公告][ u2 ]: 三点开会")));
            string got = "";
            while (!got.Contains("PublicMessage|All|u2|三点开会")) got += Raw.Read(other);
            C(m[0], "txtSend").Text = "改到四点";
            Env.Invoke(m[0], "cmdPublic_Click");
            Assert.True(Env.Pump(() => C(m[1], "txtHistory").Text.Contains("[公告][ u2 ]: 改到四点")));
        }
        // the raw member's socket is closed, so the host reports it gone.
        Assert.True(Env.Pump(() => C(m[0], "txtHistory").Text.Contains("[系统信息]会员[ 王五 ]离开会议!")));
        m[1].Close();
        m[0].Close();
    }

    //the host's Error lines reach the member as system messages
    [Fact]
    public void MemberSeesTheHostsErrors()
    {
        Client.frmTalking[] m = Meeting("Te");
        var list = (ListBox)C(m[1], "lstUsers");
        // u9 has no connection, so a message to it fails at the host.
        list.SelectedIndex = list.Items.Add("u9 赵六 ON");
        C(m[1], "txtSend").Text = "在吗";
        Env.Invoke(m[1], "cmdSendOne_Click");
        Assert.True(Env.Pump(() => C(m[1], "txtHistory").Text.Contains("[系统信息]无法连接或者已下线!")));
        m[1].Close();
        m[0].Close();
    }

    //logged in again elsewhere, the first client (the program itself, in a folder of its own) shows the box
    //and ends without logging the user out: the new login keeps its message link and u1 stays ON.
    //A message link that the server closes ends the new login's message thread.
    [Fact]
    public void ForcedLogoutClosesTheMainWindowAndEndsTheMessageThread()
    {
        string dir = Env.Root + "clientA/";
        Directory.CreateDirectory(dir);
        // the client is run as a separate program from its own folder.
        File.Copy(typeof(Client.staticApp).Assembly.Location, dir + "ZALLETRAClient.exe", true);
        Client.staticApp.AppPath = dir;
        Client.staticApp.SaveServerNetData();
        // network and login data saved there so it logs in as u1 on start.
        Client.staticFile.SaveAutoLoginData("u1", "p1", 1, 1);
        Env.PointClient();
        object before = Server.staticCash.CashUserList["u1"];
        using (Process a = Process.Start(new ProcessStartInfo("mono", "ZALLETRAClient.exe") { WorkingDirectory = dir, UseShellExecute = false }))
        {
            // waits until the started program's message connection has replaced the one before.
            Assert.True(Env.Pump(() => Server.staticCash.CashUserList["u1"] != null && Server.staticCash.CashUserList["u1"] != before, 20000));
            Thread.Sleep(500); //the server's one database connection is still busy with the announcements
            Env.As("u1", "p1");
            var main = MainWindow();
            //Mono writes a window's WM_NAME as the UTF-8 of its title's UTF-8 bytes read as Latin-1; xdotool's search reads WM_NAME
            string box = "", name = System.Text.Encoding.GetEncoding(28591).GetString(System.Text.Encoding.UTF8.GetBytes("重复登录"));
            Assert.True(Env.Pump(() => (box = Xdo("search --name " + name)) != ""));
            // Return closes the box.
            Xdo("windowfocus " + box + " key Return");
            Assert.True(a.WaitForExit(10000));
            // the first client ended without logging u1 out.
            Assert.Equal("ON", Server.staticApp.Conn.Rk("select linestate from userlib where uid='u1'", "linestate"));
            using (Socket u2 = Raw.Open(Env.Port + 3, "HelloZalletraCashServer|Cf|u2|李四|ON|"))
            {
                Thread.Sleep(200);
                u2.Send(System.Text.Encoding.Default.GetBytes("Message|u2|u1|还在吗|"));
                // the login in this process still gets u1's messages.
                Assert.True(Env.Pump(() => Client.staticMess.MessageUserList.ContainsKey("u2") || Client.staticMess.CashUserFormList.ContainsKey("u2")));
            }
            var thread = (Thread)typeof(Client.staticMess).GetField("cashthr", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            ((Server.CashUser)Server.staticCash.CashUserList["u1"]).Close();
            // once the server closes u1's message link, the message thread ends.
            Assert.True(Env.Pump(() => !thread.IsAlive));
            foreach (Form f in Application.OpenForms.OfType<Client.frmCashToUser>().ToList()) f.Close();
            main.Close();
        }
    }

    static string Xdo(string args)
    {
        using (Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false, RedirectStandardOutput = true }))
        {
            // output is read before waiting, so a full pipe cannot hold the process up.
            string o = p.StandardOutput.ReadToEnd().Trim();
            p.WaitForExit();
            return o;
        }
    }

    [Fact]
    public void MeetingPassesTextAndFilesBetweenHostAndMember()
    {
        Client.frmTalking[] m = Meeting("Tw");
        Client.frmTalking host = m[0], member = m[1];
        using (Socket other = Raw.Open(host.Port, "JoinTalk|u1|张三|"))
        {
            Assert.True(Env.Pump(() => host.UserList.Count == 2));
            other.Send(System.Text.Encoding.Default.GetBytes("Talking|ALL|张三|大家好"));
            // a line to ALL shows as said to everyone, and is handed on to the member.
            Assert.True(Env.Pump(() => C(host, "txtHistory").Text.Contains("[ 张三 ]对[ 大家 ]说:")));
            Assert.True(Env.Pump(() => C(member, "txtHistory").Text.Contains("大家好")));
            other.Send(System.Text.Encoding.Default.GetBytes("Talking|AdminUser|张三|一\r\nTalking|AdminUser|张三|二\r\n"));
            // two lines in one send are split at CRLF; AdminUser lines show as said to the host.
            Assert.True(Env.Pump(() => C(host, "txtHistory").Text.Contains("[ 张三 ]对[ 我 ]说:\r\n    二")));
            C(host, "txtSend").Text = "开始";
            Env.Invoke(host, "cmdSendAll_Click");
            Assert.True(Env.Pump(() => C(member, "txtHistory").Text.Contains("[ 李四 ]对[ 大家 ]说:\r\n    开始")));
            other.Send(System.Text.Encoding.Default.GetBytes("SendFileMess|ALL|0|F9|议程.txt|"));
            Assert.True(Env.Pump(() => C(host, "pnlFiles").Controls.Count == 1 && C(member, "pnlFiles").Controls.Count == 1));
            // the host hands the notice on with the sender's id in place of ALL.
            Assert.Equal("SendFileMess|u1|0|F9|议程.txt|", C(member, "pnlFiles").Controls[0].Tag);
            other.Send(System.Text.Encoding.Default.GetBytes("OutTalk|u1|"));
            // leaving marks the member OFF in the host's list.
            Assert.True(Env.Pump(() => ((ListBox)C(host, "lstUsers")).Items.Contains("u1 张三 OFF")));
        }
        member.Close();
        host.Close();
    }
}
