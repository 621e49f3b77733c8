using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Server = PelleTro;
using Client = ZALLETRA_Client;

//the client's own code paths against the running server
public class ClientTests
{
    /// <summary>
    /// Env.Start does its work only on the first call, so every test shares one server, one
    /// database and the client's static state.
    /// </summary>
    public ClientTests() { Env.Start(); }

    [Fact]
    public void ConnectsLogsInAndLoadsUsersAndCounts()
    {
        Assert.True(Client.staticNet.ConnServer(), Client.staticNet.LastErrorString);
        Assert.Equal("测试办公室", Client.staticApp.MyNAME);
        Env.As("u1", "p1");
        Assert.Equal("张三", Client.staticUser.UserName);
        Assert.Equal("Ku1", Client.staticUser.UsbKey);
        Client.staticApp.GetUserListTablesFromServer();
        Assert.True(Client.staticApp.UserListTablesNum >= 1);
        Assert.Contains(Client.staticApp.UserListTables, t => t.StartsWith("systable<.L.>无纸办公室<.L.>") && t.Contains("u1`张三`ON"));
        Assert.True(Client.staticUser.LoadNetNotFileNum());
        Assert.Equal("1.0.0.1", Client.staticUser.NotData[0]);
        // Nothing listens on port 1, so ConnServer must fail and leave a non-empty error text.
        Client.staticNet.ServerPort = 1;
        Assert.False(Client.staticNet.ConnServer());
        Assert.NotEqual("", Client.staticNet.LastErrorString);
        // The port is put back because later tests reuse the same static client.
        Client.staticNet.ServerPort = Env.Port;
    }

    [Fact]
    public void OpenDownloadsOnlyWhenMd5DiffersAndUploadOnlyWhenChanged()
    {
        Env.As("u1", "p1");
        string fid = ServerTests.NewFile("u1", "Fo" + Guid.NewGuid().ToString("N"));
        string src = Env.Root + "client/orig.txt";
        File.WriteAllText(src, "第一版");
        Assert.True(Client.staticFile.SendFileToServer(src, fid), Client.staticFile.LastErrorString);
        // A second upload of an unchanged file is refused with the message checked below.
        Assert.False(Client.staticFile.SendFileToServer(src, fid));
        Assert.Equal("文件没有经过改变,不用上传!", Client.staticFile.LastErrorString);
        Env.As("u2", "p2");
        Client.staticFile.CreateUserDirs("u2");
        var item = new ListViewItem("报告.txt") { Name = fid };
        item.SubItems.Add("9");
        string local = Env.Root + "client/Users/u2/" + fid;
        // Ending tracked programs and deleting the copy made by the open script means Count and
        // the file checks below see only this open.
        Client.staticProcess.KillProcessAll();
        File.Delete(Env.Root + "client/opened");
        // The file lands both under its fid and as a Temp copy named after the list item's text.
        Assert.NotEqual(0, Client.staticFile.OpenUsersFile(item, true, ""));
        Assert.Equal("第一版", File.ReadAllText(local));
        Assert.Equal("第一版", File.ReadAllText(Env.Root + "client/Users/u2/Temp/报告.txt"));
        Assert.True(Client.staticFile.CompareLNFile(fid));
        Assert.Equal(1, Client.staticProcess.Count);
        Assert.True(Env.Pump(() => File.Exists(Env.Root + "client/opened")));
        Assert.Equal("第一版", File.ReadAllText(Env.Root + "client/opened"));
        // fid is new in this test, so one open gives exactly 1.
        Assert.Equal("1", Server.staticApp.Conn.Rk("select freadsum from fileslib where fid='" + fid + "'", "freadsum"));
        // The content still matches the server, so the next open must not download, and the
        // backdated write time survives.
        File.SetLastWriteTime(local, new DateTime(2020, 1, 1));
        Client.staticFile.OpenUsersFile(item, true, "");
        Assert.Equal(new DateTime(2020, 1, 1), File.GetLastWriteTime(local));
        // The changed content makes the MD5 differ, so the next open downloads and overwrites the
        // local edit.
        File.WriteAllText(local, "本地改过");
        Client.staticFile.OpenUsersFile(item, true, "");
        Assert.Equal("第一版", File.ReadAllText(local));
        File.WriteAllText(src, "第二版");
        Assert.True(Client.staticFile.SendFileToServer(src, fid));
        Assert.Equal(Client.staticFile.GetFileMd5(src), Env.Ask("MD5|" + fid));
    }

    [Fact]
    public void StartedProgramsAreKeptAndEnded()
    {
        Client.staticProcess.KillProcessAll();
        Assert.NotEqual(0, Client.staticApp.RunExe("30", "/bin/sleep"));
        Assert.Equal(1, Client.staticProcess.Count);
        Client.staticProcess.KillProcessAll();
        Assert.Equal(0, Client.staticProcess.Count);
        // A program that cannot be started gives 0.
        Assert.Equal(0, Client.staticApp.RunExe("x", "/no/such/program"));
    }

    //u1's approval image pid, as the signature program uploads it to the approval port
    internal static void SendPiImage(string pid, Image img)
    {
        var ms = new MemoryStream();
        img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
        using (var s = Raw.Open(Env.Port + 2, null))
        {
            // The header is '|'-separated with a trailing '|', and ms.Length is the byte count of
            // the PNG that follows it.
            s.Send(System.Text.Encoding.Default.GetBytes("SendAPiImageFile|" + pid + "|u1|" + ms.Length + "|LLQQ|").Concat(ms.ToArray()).ToArray());
            // Closing the send side ends the upload; the server is then expected to close without
            // replying, so Receive returns 0.
            s.Shutdown(System.Net.Sockets.SocketShutdown.Send);
            Assert.Equal(0, s.Receive(new byte[16]));
        }
    }

    [Fact]
    public void KeyImageAndApprovalImageComeBackAsPictures()
    {
        using (var bmp = new Bitmap(30, 12))
        {
            using (var fs = new FileStream(Server.staticApp.GetUserUsbKeyFileDir() + "img.u1.Ku1.0x88", FileMode.Create)) bmp.Save(fs, System.Drawing.Imaging.ImageFormat.Png);
            SendPiImage("P7", bmp);
        }
        Env.As("u1", "p1");
        Client.staticFile.CreateUserDirs("u1");
        Image key = Client.staticFile.GetUsbKeyImageFromServerOrUsb("u1", "Ku1");
        Assert.True(key != null, Client.staticNet.LastErrorString);
        Assert.Equal(new Size(30, 12), key.Size);
        // A key that does not match the stored image name gives null.
        Assert.Null(Client.staticFile.GetUsbKeyImageFromServerOrUsb("u1", "Kwrong"));
        Image pi = Client.staticFile.GetUserPiImageFromServerOrUsb("P7", "u1", "");
        Assert.Equal(new Size(30, 12), pi.Size);
        // A wrong MD5 argument makes the lookup fail with an "Error|" text.
        Assert.Null(Client.staticFile.GetUserPiImageFromServerOrUsb("P7", "u1", "BADMD5"));
        Assert.StartsWith("Error|", Client.staticFile.LastErrorString);
    }

    [Fact]
    public void MeetingFileComesDownThroughItsLink()
    {
        Env.As("u1", "p1");
        string talk = "T" + Guid.NewGuid().ToString("N");
        string src = Env.Root + "client/议程.txt";
        File.WriteAllText(src, "议程内容");
        Assert.True(Client.staticNet.SendTalkFileToServer(talk, "F1", src));
        string dest = Env.Root + "client/议程-下载.txt";
        File.Delete(Env.Root + "client/opened");
        // Yes answers the message box, and the file dialog is given dest.
        using (var boxes = new Boxes(DialogResult.Yes) { FilePath = dest })
        {
            Client.staticMess.RunningCmdFromLinkLabel("SendFileMess|u1|0|F1|议程.txt|", talk);
            Assert.Contains("议程.txt", boxes.ToString());
            Assert.DoesNotContain("文件打开失败", boxes.ToString());
        }
        Assert.Equal("议程内容", File.ReadAllText(dest));
        Assert.True(Env.Pump(() => File.Exists(Env.Root + "client/opened")));
        Assert.Equal("议程内容", File.ReadAllText(Env.Root + "client/opened"));
        // With the dialog cancelled, no message box may appear.
        using (var boxes = new Boxes { FilePath = dest, Cancel = true })
        {
            Client.staticMess.RunningCmdFromLinkLabel("SendFileMess|u1|0|F1|议程.txt|", talk);
            Assert.Equal("", boxes.ToString());
        }
    }

    [Fact]
    public void MailMadeIntoOneFileGoesUpAndComesBackApart()
    {
        Env.As("u1", "p1");
        string att = Env.Root + "client/附件.bin";
        // The attachment holds bytes such as 0 and 255, which must come back unchanged.
        File.WriteAllBytes(att, new byte[] { 0, 1, 2, 255, 124, 77 });
        var table = new Client.frmTable();
        Assert.StartsWith("SendEmail|OK|", table.SendMail(new[] { "u2" }, "周报", "本周工作", att));
        Env.As("u2", "p2");
        // Field 3 of the answer holds rows split by <.R.> and columns by <.L.>, and the first
        // column is the mail id.
        string row = Env.Ask("GetMailList|u2|NOREAD|0|").Split('|')[3].Split(new[] { "<.R.>" }, 0)[0];
        string eid = row.Split(new[] { "<.L.>" }, 0)[0];
        Assert.Contains("<.L.>周报<.L.>u1<.L.>u2<.L.>1<.L.>", row);
        string path = Env.Root + "client/mailin/";
        Directory.CreateDirectory(path);
        Assert.True(Client.staticNet.GetEMailFileFromServer(eid, path + eid + ".MAL"), Client.staticNet.LastErrorString);
        Assert.True(Client.staticFile.SplitEMailToMore(path, eid));
        Assert.Equal("本周工作", File.ReadAllText(path + "DATA"));
        Assert.Equal(new byte[] { 0, 1, 2, 255, 124, 77 }, File.ReadAllBytes(path + "附件.bin"));
        // The same mail requested under another user id gets an "Error|" answer.
        Assert.StartsWith("Error|", System.Text.Encoding.Default.GetString(Raw.Exchange(Env.Port + 1, "GetEMailFile|admin|" + eid + "|")));
    }
}
