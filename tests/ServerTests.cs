using System;
using System.IO;
using System.Windows.Forms;
using Xunit;
using Server = PelleTro;
using Client = ZALLETRA_Client;

//the server's commands on the command and approval ports, its windows and the update check
public class ServerTests
{
    public ServerTests() { Env.Start(); }

    /// <summary>
    /// reads through the server's own connection, not over a port.
    /// </summary>
    static string Rk(string sql, string key) { return Server.staticApp.Conn.Rk(sql, key); }

    //CreateFilesToServer|uid|fid`fname`flong`ftype`fdatetime`fowerid`fstate`ftext|readers|approvers|did`fpublic`fupdate`frpback`fsaveas
    internal static string NewFile(string owner, string fid)
    {
        // the reader is u2 and the approver u1; the record goes into the owner's MyOwerFile
        // folder. The caller's fid is passed back so calls can be chained.
        Assert.Equal("CreateFilesFromClient|OK|", Env.Ask("CreateFilesToServer|" + owner + "|" + fid + "`报告.txt`5`txt`2026-12-01 10:00:00`" + owner
            + "`正常`说明|u2|u1|MyOwerFile`True`True`False`True|"));
        return fid;
    }

    [Fact]
    public void LoginAnswersUserAndRefusesWrongPassword()
    {
        // the answer carries the office name and the version, whatever follows them.
        Assert.StartsWith("CONN|OK|测试办公室|1.0.0.0|False|", Env.Ask("CONN|1.0.0.0|"));
        Assert.Equal("LG|OK|u1|张三|1|Ku1|", Env.Ask("LG|u1|p1|1.0.0.0|Old|"));
        Assert.Equal("ON", Rk("select linestate from userlib where uid='u1'", "linestate"));
        Assert.StartsWith("LG|NO|", Env.Ask("LG|u1|wrong|1.0.0.0|Old|"));
        // logging out sets linestate back to OFF, which the next line checks.
        Env.Ask("LogOut|u1|");
        Assert.Equal("OFF", Rk("select linestate from userlib where uid='u1'", "linestate"));
    }

    [Fact]
    public void FileRecordIsListedReadArchivedAndKeptFromDeletion()
    {
        // a fresh 32-digit Guid per run keeps this record apart from other tests and runs on the
        // same database.
        string fid = NewFile("u1", "Fa" + Guid.NewGuid().ToString("N"));
        string list = Env.Ask("GetDirAndFileList|u2|NewNotReadFile|/|0|0|");
        // the list is cut at this record's id, then at its first '|' and first "<.R.>", so field
        // 14 is this record's own.
        string attrs = list.Substring(list.IndexOf(fid));
        Assert.Equal("True", attrs.Split('|')[0].Split(new[] { "<.R.>" }, 0)[0].Split('`')[14]);
        // the approver named in NewFile has not approved yet.
        Assert.Equal("u1", Env.Ask("GetNotPisUsers|" + fid + "|").Split('|')[2]);
        // no content has been uploaded, so the server has no MD5 to give.
        Assert.Equal("Error", Env.Ask("MD5|" + fid));
        Assert.Equal("AddFileReadSum|OK|", Env.Ask("AddFileReadSum|" + fid + "|u2|"));
        // one read by u2 counts 1.
        Assert.Equal("1", Rk("select freadsum from fileslib where fid='" + fid + "'", "freadsum"));
        Assert.Equal("GetFileReadUserList|u2`李四|", Env.Ask("GetFileReadUserList|u1|" + fid + "|"));
        Assert.Equal("CutFile|OK", Env.Ask("CutFile|u2|" + fid + "|MyReadFile|MyProFile|"));
        Assert.Contains(fid + "`", Env.Ask("GetDirAndFileList|u2|MyProFile|/|0|0|"));
        Assert.StartsWith("SetFileInDang|OK|", Env.Ask("SetFileInDang|u1|MyProFile|" + fid + "|"));
        // archiving adds a record named '已归档~' plus the old name, whose id ends with the old id
        // minus its first letter: "Fa12" gives an id ending "a12".
        string dang = Rk("select fid from fileslib where fname='已归档~报告.txt' and fid like '%" + fid.Substring(1) + "'", "fid");
        Assert.StartsWith("Dang", dang);
        // an archived record is refused deletion, also to its owner.
        Assert.StartsWith("DeleteFile|NO|", Env.Ask("DeleteFile|" + dang + "|u1|"));
        string other = NewFile("u1", "Fb" + Guid.NewGuid().ToString("N"));
        Assert.Equal("GetBackFile|OK|成功回收文件:," + other + "|", Env.Ask("GetBackFileFromServer|u1|" + other + "|"));
        // once taken back, the record is gone from fileslib.
        Assert.Equal("", Rk("select fid from fileslib where fid='" + other + "'", "fid"));
        // an unknown id still answers OK, with it listed under the failures.
        Assert.Equal("GetBackFile|OK|,,回收失败文件:,Fnone没有文件记录!|", Env.Ask("GetBackFileFromServer|u1|Fnone|"));
    }

    [Fact]
    public void FoldersAreMadeRenamedMovedAndDeleted()
    {
        string did = "D" + Guid.NewGuid().ToString("N");
        // fields are id, name, folder type, type name, state.
        Assert.StartsWith("CreateDir|OK|", Env.Ask("CreateDir|u1|" + did + "`报告`MyProFile`我的文件夹`正常|"));
        Assert.Contains(did + "`报告`MyProFile", Env.Ask("GetDirAndFileList|u1|MyProFile|/|0|0|"));
        // only the owner may rename; u2 is refused.
        Assert.StartsWith("ReNameDir|NO|", Env.Ask("ReNameDir|" + did + "|别人的|u2|"));
        Assert.Equal("ReNameDir|OK|", Env.Ask("ReNameDir|" + did + "|总结|u1|"));
        // the folder keeps its new name across the move.
        Assert.Equal("CutDir|OK", Env.Ask("CutDir|u1|" + did + "|MyOwerFile|我发的文件|"));
        Assert.Contains(did + "`总结`MyOwerFile", Env.Ask("GetDirAndFileList|u1|MyOwerFile|/|0|0|"));
        Assert.Equal("DeleteDir|OK|", Env.Ask("DeleteDir|" + did + "|u1|"));
        Assert.DoesNotContain(did, Env.Ask("GetDirAndFileList|u1|MyOwerFile|/|0|0|"));
        // an unknown folder id is refused.
        Assert.StartsWith("DeleteDir|NO|", Env.Ask("DeleteDir|x|MyProFile|"));
    }

    static string Mail(string eid, string state, string to = "u2")
    {
        // fields joined by "<.L.>": marker, id, sender u1, recipients separated by commas, date,
        // title, then fields left empty and "0".
        string info = string.Join("<.L.>", new[] { "EML@BELVENIX", eid, "u1", to, "2026-12-01 10:00:00", "通知", "", "", "", "", "0", "" });
        // SEND delivers at once; TEMP keeps a draft that is not delivered.
        return Env.Ask("SendEmail|" + eid + "|" + info + "|" + state + "|");
    }

    [Fact]
    public void MailIsSentReadDraftedAndDeleted()
    {
        string eid = "E" + Guid.NewGuid().ToString("N");
        Assert.StartsWith("SendEmail|OK|", Mail(eid, "SEND"));
        Assert.Contains(eid + "<.L.>", Env.Ask("GetMailList|u2|NOREAD|0|"));
        Assert.StartsWith("SetEMailState|OK|", Env.Ask("SetEMailState|u2|" + eid + "|NOREAD|READ|"));
        Assert.DoesNotContain(eid, Env.Ask("GetMailList|u2|NOREAD|0|"));
        Assert.Contains(eid, Env.Ask("GetMailList|u2|READ|0|"));
        // deleting from READ moves the mail to DEL, where it is still listed.
        Assert.Equal("DeleteEMail|OK|", Env.Ask("DeleteEMail|u2|READ|" + eid + "|"));
        Assert.Contains(eid, Env.Ask("GetMailList|u2|DEL|0|"));
        string draft = "E" + Guid.NewGuid().ToString("N");
        Assert.StartsWith("SendEmail|OK|", Mail(draft, "TEMP"));
        Assert.DoesNotContain(draft, Env.Ask("GetMailList|u2|NOREAD|0|"));
        // sending the draft later delivers it as unread and lists it as sent.
        Assert.Equal("UpdateEMailState|OK|", Env.Ask("UpdateEMailState|u1|" + draft + "|"));
        Assert.Contains(draft, Env.Ask("GetMailList|u2|NOREAD|0|"));
        Assert.Contains(draft, Env.Ask("GetMailList|u1|SEND|0|"));
        //the sender's own permanent delete leaves the mail to its recipient
        string kept = "E" + Guid.NewGuid().ToString("N");
        Mail(kept, "SEND");
        Env.Ask("DeleteEMail|u1|SEND|" + kept + "|");
        // the second delete, from DEL, is the permanent one.
        Assert.Equal("DeleteEMail|OK|", Env.Ask("DeleteEMail|u1|DEL|" + kept + "|"));
        Assert.Contains(kept, Env.Ask("GetMailList|u2|NOREAD|0|"));
        //a draft saved twice is listed once; sent to two users it is sent, and one's delete leaves it to the other
        string two = "E" + Guid.NewGuid().ToString("N");
        Mail(two, "TEMP", "u2,admin");
        Mail(two, "TEMP", "u2,admin");
        // rows are split on "<.R.>"; exactly one row may hold the id, so a second save does not
        // add a row.
        Assert.Single(Env.Ask("GetMailList|u1|TEMP|0|").Split(new[] { "<.R.>" }, 0), r => r.Contains(two));
        Assert.Equal("UpdateEMailState|OK|", Env.Ask("UpdateEMailState|u1|" + two + "|"));
        Assert.Equal("SEND", Rk("select estate from emaillib where eid='" + two + "'", "estate"));
        Env.Ask("DeleteEMail|u2|NOREAD|" + two + "|");
        // u2 deletes permanently; admin, the second recipient, still has the mail.
        Env.Ask("DeleteEMail|u2|DEL|" + two + "|");
        Assert.Contains(two, Env.Ask("GetMailList|admin|NOREAD|0|"));
    }

    [Fact]
    public void PendingCountsFollowAnnouncementsAndMail()
    {
        Env.Sql("insert into GongGaoLib (gid,gtitle,gtext,gdate) values ('gc1','放假','元旦放假',getdate())");
        Env.Sql("insert into GongGaoNoReadLib (gid,uid) values ('gc1','admin')");
        string[] n = Env.Ask("GetUserNotData|admin|1.0.0.0|").Split('|')[3].Split(',');
        Assert.Equal("1.0.0.1", n[0]);
        Assert.Equal(1, int.Parse(n[5]));
        Assert.Equal("ReadGongGao|OK|完成登记|", Env.Ask("ReadGongGao|gc1|admin|"));
        // once read, the announcement no longer counts.
        Assert.Equal(0, int.Parse(Env.Ask("GetUserNotData|admin|1.0.0.0|").Split('|')[3].Split(',')[5]));
    }

    [Fact]
    public void GroupsUsersAndPasswords()
    {
        string tid = "t" + Guid.NewGuid().ToString("N");
        // fields are creator, group id, group name, New, and the members as uid`name.
        Assert.Equal("添加用户成功!", Env.Ask("AddUserInTables|u1|" + tid + "|项目组|New|u2`李四|"));
        string tables = Env.Ask("GetUserListTables|u2|");
        Assert.Contains(tid + "<.L.>项目组<.L.>u2`李四`", tables);
        // the built-in group is listed alongside the new one.
        Assert.Contains("systable<.L.>无纸办公室<.L.>", tables);
        Assert.StartsWith("GetUserList|OK|u1`张三`", Env.Ask("GetUserListWithTj|u1|utype=1|"));
        // only one user matches the name, so the whole answer is known: his record and current
        // line state.
        Assert.Equal("GetUserList|OK|u1`张三`" + Rk("select linestate from userlib where uid='u1'", "linestate") + "|", Env.Ask("GetUserListWithTj|u1|uname=张三|"));
        Assert.StartsWith("ChangePW|NO|", Env.Ask("ChangePW|u2|bad|x|"));
        Assert.Equal("ChangePW|OK|", Env.Ask("ChangePW|u2|p2|p2new|"));
        // the password is set back so other tests still log in u2 with p2.
        Assert.Equal("ChangePW|OK|", Env.Ask("ChangePW|u2|p2new|p2|"));
        Assert.StartsWith("Error|NO|", Env.Ask("NoSuchCommand|x|"));
        //a command short of fields, and a client gone before its request, end only their own connection
        Assert.Empty(Raw.Exchange(Env.Port, "GetMailList|u1|"));
        // a zero linger makes the close abortive, so the server sees a reset instead of a request.
        using (var gone = Raw.Open(Env.Port, null)) gone.LingerState = new System.Net.Sockets.LingerOption(true, 0);
        // gives the server time to meet the reset before the next request.
        System.Threading.Thread.Sleep(300);
        Assert.StartsWith("GetUserList|OK|u1`", Env.Ask("GetUserListWithTj|u1|utype=1|"));
    }

    [Fact]
    public void ApprovalIsRecordedAndReadBack()
    {
        string fid = NewFile("u1", "Fp" + Guid.NewGuid().ToString("N"));
        string pi = "P" + Guid.NewGuid().ToString("N") + "`" + fid + "`同意`报告.txt`2026-12-02 09:00:00`u1``u2`0`同意发布`否`False`pic`md5`Ku1`pmd5";
        // the approval port is the command port plus 2; the record's fields are separated by
        // backticks.
        byte[] r = Raw.Exchange(Env.Port + 2, "CreateFilePiData|u1|Ku1|" + pi);
        Assert.Equal("CreateFilePiData|OK", System.Text.Encoding.Default.GetString(r));
        Assert.StartsWith("GetFilePisData|OK|" + fid + "|" + pi.Split('`')[0] + "`", System.Text.Encoding.Default.GetString(Raw.Exchange(Env.Port + 2, "GetFilePisData|" + fid + "|u1|")));
        // one approval record counts 1.
        Assert.Equal("1", Rk("select fpisum from fileslib where fid='" + fid + "'", "fpisum"));
        // after u1's approval the open one left is u2's.
        Assert.Equal("u2", Env.Ask("GetNotPisUsers|" + fid + "|").Split('|')[2]);
        //a client gone before its request ends only its own connection
        using (var gone = Raw.Open(Env.Port + 2, null)) gone.LingerState = new System.Net.Sockets.LingerOption(true, 0);
        System.Threading.Thread.Sleep(300);
        Assert.StartsWith("GetFilePisData|OK|" + fid + "|", System.Text.Encoding.Default.GetString(Raw.Exchange(Env.Port + 2, "GetFilePisData|" + fid + "|u1|")));
    }

    [Fact]
    public void ManagementLoginAdmitsOnlyManagers()
    {
        using (new Boxes())
        {
            // the click handler is called directly; the window is never shown.
            var f = new Server.frmLogins();
            f.Controls.Find("txtUid", true)[0].Text = "u1";
            f.Controls.Find("txtPass", true)[0].Text = "p1";
            Env.Invoke(f, "cmdOK_Click");
            // u1 is not a manager, so the window does not close with OK.
            Assert.NotEqual(DialogResult.OK, f.DialogResult);
            f.Controls.Find("txtUid", true)[0].Text = "admin";
            f.Controls.Find("txtPass", true)[0].Text = "admin";
            Env.Invoke(f, "cmdOK_Click");
            Assert.Equal(DialogResult.OK, f.DialogResult);
        }
    }

    [Fact]
    public void UserWindowAddsUpdatesDeletesWithinTrialLimit()
    {
        var f = new Server.frmUserAdd();
        Func<string, Control> c = n => f.Controls.Find(n, true)[0];
        Action<string, string> add = (uid, name) =>
        {
            c("txtUid").Text = uid; c("txtUname").Text = name; c("txtUpass").Text = "pw"; c("txtUsbKey").Text = "K" + uid;
            ((ComboBox)c("cmbUtype")).SelectedIndex = 0;
            Env.Invoke(f, "cmdOK_Click");
        };
        using (var boxes = new Boxes())
        {
            int before = Server.staticApp.GetUserNum();
            // fills up from whatever users exist to four, using ids w{before} to w3.
            for (int i = before; i < 4; i++) add("w" + i, "用户" + i);
            c("txtUid").Text = "w3"; c("txtUname").Text = "改名"; c("txtUpass").Text = "pw"; c("txtUsbKey").Text = "Kw3";
            ((ComboBox)c("cmbUtype")).SelectedIndex = 1;
            Env.Invoke(f, "cmdUpdate_Click");
            Assert.Equal("改名", Rk("select uname from userlib where uid='w3'", "uname"));
            add("w4", "用户4");
            // a fifth user is still accepted.
            Assert.Equal(5, Server.staticApp.GetUserNum());
            // a sixth is refused with a message and not stored.
            add("w9", "超出");
            Assert.Contains("没有权限添加更多用户!", boxes.ToString());
            Assert.Equal(5, Server.staticApp.GetUserNum());
            c("txtUid").Text = "w4"; c("txtUpass").Text = "pw";
            Env.Invoke(f, "cmdDelete_Click");
            // w4 went through the window; the rest are removed by SQL so the count is back to
            // where it began.
            for (int i = before; i < 4; i++) Env.Sql("delete from userlib where uid='w" + i + "'");
            Assert.Equal(before, Server.staticApp.GetUserNum());
        }
    }

    [Fact]
    public void DatabaseUpdateFileRunsOnceForItsVersion()
    {
        string path = Env.Root + "server/Data/Update.Sql";
        // the version, then statements run in order; the last one leaves the name as 管理员.
        File.WriteAllText(path, "1.0.0.0|update userlib set uname='系统管理员' where uid='admin'|update userlib set uname='管理员' where uid='admin'");
        // Yes answers the confirmation box.
        using (new Boxes(DialogResult.Yes)) Assert.True(Server.staticUpdate.UpdateSql());
        // the file is removed after running, so its statements run once.
        Assert.False(File.Exists(path));
        Assert.Equal("管理员", Rk("select uname from userlib where uid='admin'", "uname"));
    }

    [Fact]
    public void UpdateCheckDownloadsNewVersionAndWritesUpdateIni()
    {
        // the folder the update check reads for version 1.0.0.0.
        string ftp = "/srv/ftpupd/wwwroot/ZALLETRASupdate/1.0.0.0/";
        Directory.CreateDirectory(ftp);
        File.WriteAllText(ftp + "new.txt", "version 1.0.0.1");
        Server.staticSet.AutoRunUpdate = true;
        Server.staticApp.MainForm = new Server.frmLive();
        //one file of the version missing on the server: nothing is handed over
        File.WriteAllText(ftp + "ZALLETRASupdate.dat", "1.0.0.1|new.txt,,PelleTro.txt|gone.txt,,Other.txt|修正");
        File.Delete(Env.Root + "server/update.ini");
        using (new Boxes(DialogResult.Yes)) Server.staticUpdate.Start();
        // with one file missing, no update.ini is written.
        Assert.False(File.Exists(Env.Root + "server/update.ini"));
        File.WriteAllText(ftp + "ZALLETRASupdate.dat", "1.0.0.1|new.txt,,PelleTro.txt|修正");
        // the update program is taken from the server project's build output, relative to the test
        // binaries.
        File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../PelleTro/bin/Debug/net48/Update.exe"), Env.Root + "server/Update.exe", true);
        using (new Boxes(DialogResult.Yes)) Assert.True(Server.staticUpdate.Start());
        Assert.Equal("version 1.0.0.1", File.ReadAllText(Env.Root + "server/Update/1.0.0.1/new.txt"));
        // the program path, then the downloaded file and its target, joined by a comma.
        Assert.Equal(Env.Root + "server/" + "PelleTro.exe|" + Env.Root + "server/Update\\1.0.0.1\\new.txt," + Env.Root + "server/PelleTro.txt",
            File.ReadAllText(Env.Root + "server/update.ini"));
        // waits until the update program has put the file in place.
        Assert.True(Env.Pump(() => File.Exists(Env.Root + "server/PelleTro.txt")));
        Assert.True(Server.staticUpdate.SaveIpsToBrigServer("127.0.0.1", new[] { 3000, 3001, 3002, 3003 }));
        // the file is written encrypted; the decrypted text holds the office name, the address and
        // four ports, and the password.
        Assert.Equal("@BELVENIX_BRIG|测试办公室|127.0.0.1,3000,3001,3002,3003|" + Server.staticApp.MyBrigPass + "|",
            Server.staticApi.JieMi(File.ReadAllText("/srv/ftpupd/wwwroot/ZALLETRA/Users/belvenix.测试办公室")));
    }
}
