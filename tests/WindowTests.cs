using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Server = PelleTro;
using Client = ZALLETRA_Client;

//Issue 7: the client's windows
public class WindowTests
{
    public WindowTests() { Env.Start(); }

    static Control C(Form f, string name) { return f.Controls.Find(name, true)[0]; }

    [Fact]
    public void MessageBoxClosesAsNoWhenTimeRunsOut()
    {
        var mb = new Client.frmMessageBox("会议邀请", "会议", 1);
        DateTime start = DateTime.Now;
        mb.ShowDialog();
        Assert.Equal(DialogResult.No, (DialogResult)mb.Tag);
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
        Client.staticNet.ServerMessPort = 0;
        Assert.True(Client.staticApp.LoadServerNetData());
        Assert.Equal(3999, Client.staticNet.ServerMessPort);
        Assert.Equal(Env.Port, Client.staticNet.ServerPort);
        Client.staticNet.ServerMessPort = Env.Port + 3;
        File.Delete(Env.Root + "client/NetSet.bin");
        Assert.False(Client.staticApp.LoadServerNetData());
    }

    [Fact]
    public void LoginRefusesWrongPasswordAndKeepsSavedLogin()
    {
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
        Assert.Equal("张三", Client.staticUser.UserName);
        var again = new Client.frmLogin();
        Assert.Equal("p1", C(again, "txtPass").Text);
        Env.Invoke(again, "cmdCancel_Click");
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
            var main = new Client.frmTable();
            main.Show();
            var users = (TreeView)C(main, "tvUsers");
            Assert.Contains(users.Nodes.Cast<TreeNode>(), t => (string)t.Tag == "Tables" && t.Nodes.ContainsKey("u1") && t.Nodes["u1"].Text == "张三");
            var gg = (TreeView)C(main, "tvGG");
            Assert.True(Env.Pump(() => gg.Nodes.ContainsKey("gw")));
            Assert.Equal("停电", gg.Nodes["gw"].Text);
            var dirs = (TreeView)C(main, "tvDirs");
            dirs.SelectedNode = dirs.Nodes["NewNotReadFile"];
            var files = (ListView)C(main, "lvFiles");
            Assert.Equal("报告.txt", files.Items[fid].Text);
            Assert.StartsWith("Files|NewNotReadFile|", (string)files.Items[fid].Tag);
            files.Items[fid].Selected = true;
            using (var boxes = new Boxes())
            {
                Env.Invoke(main, "cmdOpen_Click");
                Assert.True(File.Exists(Env.Root + "client/Users/u2/" + fid), boxes.ToString());
                Directory.CreateDirectory(Env.Root + "client/saveas");
                Client.staticFile.SaveAsFileFromLV(Env.Root + "client/saveas/x", new[] { files.Items[fid] });
                Assert.True(File.Exists(Env.Root + "client/saveas/报告.txt"));
                Env.Invoke(main, "cmdUpload_Click");
                Assert.Contains("文件没有经过改变,不用上传!", boxes.ToString());
            }
            u1.Send(System.Text.Encoding.Default.GetBytes("Message|u1|u2|在吗|"));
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

    //Issue 11: logged in again elsewhere, the first client's main window goes and its message thread ends.
    //The first client runs in a domain of its own, as its own program would: its Application.Exit is its own.
    [Fact]
    public void ForcedLogoutClosesTheMainWindowAndEndsTheMessageThread()
    {
        AppDomain domain = AppDomain.CreateDomain("client A", null, AppDomain.CurrentDomain.SetupInformation);
        var a = (FirstClient)domain.CreateInstanceAndUnwrap(typeof(FirstClient).Assembly.FullName, typeof(FirstClient).FullName);
        object before = Server.staticCash.CashUserList["u1"];
        a.Start();
        Assert.True(Env.Pump(() => Server.staticCash.CashUserList["u1"] != null && Server.staticCash.CashUserList["u1"] != before));
        Thread.Sleep(500); //the server's one database connection is still busy with the announcements
        Assert.StartsWith("LG|OK|u1|", Env.Ask("LG|u1|p1|1.0.0.0|New|"));
        Assert.Equal("True 重复登录:你的用户编号在其他地方登录，你被迫下线并退出!\n", a.WaitForEnd());
    }

    [Fact]
    public void MeetingPassesTextAndFilesBetweenHostAndMember()
    {
        Env.As("u2", "p2");
        var host = new Client.frmTalking("Tw", "127.0.0.1", 0, "u2", "李四", "例会", "周报");
        host.Show();
        var member = new Client.frmTalking("Tw", "127.0.0.1", host.Port, "u1", "张三", "例会", "周报");
        member.Show();
        Assert.True(Env.Pump(() => host.UserList.Count == 1));
        using (Socket other = Raw.Open(host.Port, "JoinTalk|u1|张三|"))
        {
            Assert.True(Env.Pump(() => host.UserList.Count == 2));
            other.Send(System.Text.Encoding.Default.GetBytes("Talking|ALL|张三|大家好"));
            Assert.True(Env.Pump(() => C(host, "txtHistory").Text.Contains("[ 张三 ]对[ 大家 ]说:")));
            Assert.True(Env.Pump(() => C(member, "txtHistory").Text.Contains("大家好")));
            C(host, "txtSend").Text = "开始";
            Env.Invoke(host, "cmdSendAll_Click");
            Assert.True(Env.Pump(() => C(member, "txtHistory").Text.Contains("[ 李四 ]对[ 大家 ]说:\r\n    开始")));
            other.Send(System.Text.Encoding.Default.GetBytes("SendFileMess|ALL|0|F9|议程.txt|"));
            Assert.True(Env.Pump(() => C(host, "pnlFiles").Controls.Count == 1 && C(member, "pnlFiles").Controls.Count == 1));
            Assert.Equal("SendFileMess|u1|0|F9|议程.txt|", C(member, "pnlFiles").Controls[0].Tag);
            other.Send(System.Text.Encoding.Default.GetBytes("OutTalk|u1|"));
            Assert.True(Env.Pump(() => ((ListBox)C(host, "lstUsers")).Items.Contains("u1 张三 OFF")));
        }
        member.Close();
        host.Close();
    }
}

public class FirstClient : MarshalByRefObject
{
    Client.frmTable main;
    Thread thread;

    public void Start()
    {
        Client.staticApp.AppPath = Env.Root + "client/";
        Client.staticNet.ServerIP = "127.0.0.1";
        Client.staticNet.ServerPort = Env.Port;
        Client.staticNet.ServerFilePort = Env.Port + 1;
        Client.staticNet.ServerPiPort = Env.Port + 2;
        Client.staticNet.ServerMessPort = Env.Port + 3;
        Env.As("u1", "p1");
        Client.staticFile.CreateUserDirs("u1");
        Client.staticApp.GetUserListTablesFromServer();
        main = new Client.frmTable();
        main.Show();
        thread = (Thread)typeof(Client.staticMess).GetField("cashthr", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
    }

    //whether the window went and the message thread ended, and the boxes seen
    public string WaitForEnd()
    {
        using (var boxes = new Boxes())
            return Env.Pump(() => main.IsDisposed && !thread.IsAlive) + " " + boxes;
    }
}
