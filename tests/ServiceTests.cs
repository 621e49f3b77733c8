using System;
using System.IO;
using System.Threading;
using Xunit;
using Server = PelleTro;
using Client = ZALLETRA_Client;

//the file port (FileData) and the message port (CashListen, CashUser)
public class ServiceTests
{
    public ServiceTests() { Env.Start(); }

    static string Temp(string name, string text)
    {
        // every test file is written under the client folder.
        string p = Env.Root + "client/" + name;
        File.WriteAllText(p, text);
        return p;
    }

    [Fact]
    public void FileGoesUpAndComesDownWithSameMd5()
    {
        Env.As("u1", "p1");
        string fid = ServerTests.NewFile("u1", "Fu" + Guid.NewGuid().ToString("N"));
        string src = Temp("up.txt", "文件内容 " + new string('x', 10000));
        // the client's last error is shown if the upload fails.
        Assert.True(Client.staticNet.SendFileToServer(src, fid), Client.staticNet.LastErrorString);
        // the server's MD5 of the upload matches the client's of the source.
        Assert.Equal(Client.staticFile.GetFileMd5(src), Env.Ask("MD5|" + fid));
        string back = Env.Root + "client/down.txt";
        Assert.True(Client.staticNet.GetFileFromServer(fid, back, 0), Client.staticNet.LastErrorString);
        Assert.Equal(File.ReadAllText(src), File.ReadAllText(back));
    }

    [Fact]
    public void FilePortRefusesUnknownAndArchivedFiles()
    {
        Env.As("u1", "p1");
        string src = Temp("refused.txt", "x");
        Assert.False(Client.staticNet.SendFileToServer(src, "Fnone"));
        // an unknown id is refused before any content is sent.
        Assert.Equal("Error|无法找到文件记录!", Client.staticNet.LastErrorString);
        Assert.False(Client.staticNet.GetFileFromServer("Fnone", Env.Root + "client/none.txt", 0));
        Assert.StartsWith("Error|", Client.staticNet.LastErrorString);
        string fid = ServerTests.NewFile("u1", "Fd" + Guid.NewGuid().ToString("N"));
        Assert.True(Client.staticNet.SendFileToServer(src, fid));
        Env.Ask("SetFileInDang|u1|MyProFile|" + fid + "|");
        // the archived copy's id starts with Dang and ends with the old id minus its first letter.
        string dang = Server.staticApp.Conn.Rk("select fid from fileslib where fid like 'Dang%" + fid.Substring(1) + "'", "fid");
        Assert.False(Client.staticNet.SendFileToServer(src, dang));
        // an archived file takes no new content.
        Assert.Equal("Error|文件已经归档，无法更新!", Client.staticNet.LastErrorString);
        // but can still be downloaded.
        Assert.True(Client.staticNet.GetFileFromServer(dang, Env.Root + "client/dang.txt", 0));
    }

    [Fact]
    public void MeetingFileGoesUpComesDownAndIsCleared()
    {
        Env.As("u1", "p1");
        string talk = "T" + Guid.NewGuid().ToString("N");
        string src = Temp("纪要.txt", "会议纪要");
        // the meeting's id doubles as the first file's id.
        Assert.True(Client.staticNet.SendTalkFileToServer(talk, talk, src), Client.staticNet.LastErrorString);
        Assert.Equal("GetTalkFileMd5|OK|" + Client.staticFile.GetFileMd5(src) + "|", Env.Ask("GetTalkFileMd5|" + talk + "|"));
        Assert.True(Client.staticNet.GetTalkFileFromServer(talk, talk, Env.Root + "client/talk.txt", false));
        Assert.Equal("会议纪要", File.ReadAllText(Env.Root + "client/talk.txt"));
        Assert.True(Client.staticNet.SendTalkFileToServer(talk, "F2", src));
        Assert.Equal("DeleteTalkFile|OK|", Env.Ask("DeleteTalkFile|" + talk + "|F2|"));
        // a file deleted on its own can no longer be fetched.
        Assert.False(Client.staticNet.GetTalkFileFromServer(talk, "F2", Env.Root + "client/talk.txt", false));
        // clearing the meeting removes the files left, here the first one.
        Assert.Equal("顺利清场！", Env.Ask("ClearTalkFileAll|" + talk + "|"));
        Assert.False(Client.staticNet.GetTalkFileFromServer(talk, talk, Env.Root + "client/talk.txt", false));
    }

    [Fact]
    public void MessagesAnnouncementsLogoutAndInvitationsReachTheirUsers()
    {
        // the message port is the command port plus 3; the greeting gives a connection id, user,
        // name and state.
        using (var a = Raw.Open(Env.Port + 3, "HelloZalletraCashServer|Ca|u1|张三|ON|"))
        using (var b = Raw.Open(Env.Port + 3, "HelloZalletraCashServer|Cb|u2|李四|ON|"))
        {
            // gives the server time to register both connections before the message.
            Thread.Sleep(300);
            a.Send(System.Text.Encoding.Default.GetBytes("Message|u1|u2|你好|"));
            // a message is handed to its recipient unchanged.
            Assert.Equal("Message|u1|u2|你好|", Raw.Read(b));
            Env.Sql("insert into GongGaoLib (gid,gtitle,gtext,gdate) values ('g1','放假','元旦放假一天',getdate())");
            Env.Sql("insert into GongGaoLib (gid,gtitle,gtext,gdate) values ('g2','开会','周一开会',getdate())");
            Env.Sql("insert into GongGaoNoReadLib (gid,uid) values ('g1','u1')");
            Env.Sql("insert into GongGaoNoReadLib (gid,uid) values ('g2','u1')");
            a.Send(System.Text.Encoding.Default.GetBytes("GongGao|u1"));
            // the ids are comma separated, each title<.L.>text is joined by <G>, and the count
            // ends the answer.
            Assert.Equal("GongGao|u1|g1,g2|放假<.L.>元旦放假一天<G>开会<.L.>周一开会|2|", Raw.Read(a));
            Assert.Equal("ReadGongGao|OK|完成登记|", Env.Ask("ReadGongGao|g1|u1|"));
            a.Send(System.Text.Encoding.Default.GetBytes("GongGao|u1"));
            Assert.Equal("GongGao|u1|g2|开会<.L.>周一开会|1|", Raw.Read(a));
            Assert.Equal("CreateTalk|OK|邀请信息已发出!", Env.Ask("CreateTalk|u1|u2|u1`张三`T1`例会`周报`127.0.0.1`4000|"));
            // the invitation reaches u2's message connection with an empty second field.
            Assert.Equal("CreateTalk|u1||u1`张三`T1`例会`周报`127.0.0.1`4000|", Raw.Read(b));
            // a second login of u1 tells u1's open message connection to log out.
            Env.Ask("LG|u1|p1|1.0.0.0|New|");
            Assert.Equal("LogOut|u1", Raw.Read(a));
            Env.Ask("LogOut|u2|");
            // a logout closes the user's message connection: Receive gives 0.
            Assert.Equal(0, b.Receive(new byte[16]));
        }
    }
}
