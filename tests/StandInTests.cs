using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Server = PelleTro;

//DataConn and the database settings window through the TDS stand-in over PostgreSQL
public class StandInTests
{
    public StandInTests() { Env.Start(); }

    [Fact]
    public void DataConnReadsWritesAndReportsErrors()
    {
        var c = Server.staticApp.Conn;
        c.Sql = "update userlib set linestate='OFF' where uid='u2'";
        // here Run answers true for the update and false for the select, whose rows are read next.
        Assert.True(c.Run());
        c.Sql = "select uid from userlib where uid='u2'";
        Assert.False(c.Run());
        Assert.Equal(new[] { "u2" }, c.RkA("uid"));
        Assert.Equal("李四", c.Rk("select * from userlib where uid='u2'", "uname"));
        Assert.Equal("李四", c.RL("u2", "p2")["uname"]);
        Assert.Null(c.RL("u2", "bad"));
        // a wrong password gives null and this error text.
        Assert.Equal("没有记录!", c.LastErrorString);
        string pid = "pic" + Guid.NewGuid().ToString("N");
        Assert.True(c.Wpic(pid, new byte[] { 1, 2, 3 }));
        Assert.True(c.Upic(pid, new byte[] { 9, 8, 7, 6 }));
        // the second write replaces the first: four bytes come back.
        Assert.Equal(new byte[] { 9, 8, 7, 6 }, (byte[])c.Rr("select picture from piclib where pid='" + pid + "'")["picture"]);
        Assert.False(c.Run("insert into nosuchtable values (1)"));
        // the error text names the table.
        Assert.Contains("nosuchtable", c.LastErrorString);
        string fid = ServerTests.NewFile("u1", "Fs" + Guid.NewGuid().ToString("N"));
        // the flag sent as True in NewFile reads back as a parsable bool.
        Assert.True(bool.Parse(c.Rk("select fupdate from fileslib where fid='" + fid + "'", "fupdate")));
    }

    static Server.frmDataConnSet Window(string db)
    {
        var f = new Server.frmDataConnSet();
        f.Controls.Find("cmbServer", true)[0].Text = "127.0.0.1";
        ((CheckBox)f.Controls.Find("chkPort", true)[0]).Checked = true;
        f.Controls.Find("cmbPort", true)[0].Text = "1433";
        f.Controls.Find("cmbUserID", true)[0].Text = "sa";
        f.Controls.Find("txtPassWord", true)[0].Text = "Pelle#Tro1";
        f.Controls.Find("cmbDatabase", true)[0].Text = db;
        return f;
    }

    [Fact]
    public void SettingsWindowTestsConnectionAndSavesSettings()
    {
        // no saved settings to begin with, so those read later come from this window.
        File.Delete(Env.Root + "server/DataSet.Bin");
        var f = Window("PelleTroTest");
        using (var boxes = new Boxes())
        {
            Env.Invoke(f, "cmdTestConnection_Click");
            Assert.Equal("TestOK", f.Tag);
            // the database list holds the name in lower case, not as typed.
            Assert.Contains("pelletrotest", ((ComboBox)f.Controls.Find("cmbDatabase", true)[0]).Items.Cast<object>().Select(o => o.ToString()));
            Env.Invoke(f, "cmdTestWR_Click");
            Assert.Equal("AllTestOK", f.Tag);
            Assert.Contains("测试通过", boxes.ToString());
        }
        // the settings saved by the passing test load.
        Assert.True(Server.staticApp.Conn.Load());
        var g = Window("postgres");
        using (new Boxes())
        {
            Env.Invoke(g, "cmdTestWR_Click");
            Assert.Equal("AllTestError", g.Tag);
        }
        // after the failing test, loading fails until Env.WriteDataSet saves working settings
        // again.
        Assert.False(Server.staticApp.Conn.Load());
        Env.WriteDataSet();
        Assert.True(Server.staticApp.Conn.Load());
    }

    [Fact]
    public void SettingsWindowAttachesDetachesBacksUpRestoresAndDrops()
    {
        //the typed SQL login is used, also with no Windows sign-in at hand
        Environment.SetEnvironmentVariable("KRB5CCNAME", "FILE:" + Env.Root + "no-ticket");
        // pooled connections are dropped so new ones are made with the variable above.
        System.Data.SqlClient.SqlConnection.ClearAllPools();
        string dir = Env.Root + "db/D:/";
        Directory.CreateDirectory(dir);
        Env.MakeDatabase("Pelle_Files");
        var f = Window("Pelle_Files");
        // the buttons below run as after a passing test.
        f.Tag = "AllTestOK";
        // boxes answers OK and gives this path where a file is asked for.
        using (var boxes = new Boxes(DialogResult.OK) { FilePath = dir + "Pelle_Files_1.BAK" })
        {
            Env.Invoke(f, "cmdBackDatabase_Click");
            Assert.True(boxes.ToString().Contains("成功"), boxes.ToString());
            Assert.True(File.Exists(dir + "Pelle_Files_1.BAK"), boxes.ToString());
            Env.Invoke(f, "cmdDropDatabase_Click");
            Assert.Contains("删除数据库Pelle_Files成功!", boxes.ToString());
            Env.Invoke(f, "cmdReBackDatabase_Click");
            Assert.Contains("操作成功", boxes.ToString());
            // the restore brings userlib back.
            Assert.Equal("admin", Rows("Pelle_Files", "select uid from userlib")[0]);
            // the data file is a copy of the backup, with an empty log beside it.
            File.Copy(dir + "Pelle_Files_1.BAK", dir + "Files.mdf");
            File.WriteAllText(dir + "Files_Log.ldf", "");
            Env.Invoke(f, "cmdDetachDatabase_Click");
            Assert.Contains("分离数据库Pelle_Files成功!", boxes.ToString());
            // reload the settings after the detach, before attaching.
            Server.staticApp.Conn.Load();
            f.Controls.Find("txtMdf", true)[0].Text = dir + "Files.mdf";
            f.Controls.Find("txtLog", true)[0].Text = dir + "Files_Log.ldf";
            Env.Invoke(f, "cmdAppDatabase_Click");
            Assert.Contains("文件附加成功", boxes.ToString());
            Assert.Equal("admin", Rows("Pelle_Files", "select uid from userlib")[0]);
        }
    }

    static string[] Rows(string db, string sql)
    {
        // no pooling: every call opens a new connection, none left from before a drop or restore.
        using (var c = new System.Data.SqlClient.SqlConnection(Env.Sa + "Pooling=false;Database=" + db))
        {
            c.Open();
            var t = new DataTable();
            new System.Data.SqlClient.SqlDataAdapter(sql, c).Fill(t);
            return t.Rows.Cast<DataRow>().Select(r => r[0].ToString().Trim()).ToArray();
        }
    }
}
