using System;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Server = PelleTro;
using Client = ZALLETRA_Client;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

//One server on test ports over the database PelleTroTest (made from the shipped schema through the
//TDS stand-in on 127.0.0.1:1433), and the client's static state pointed at it.
static class Env
{
    internal const string Sa = "Server=127.0.0.1,1433;User ID=sa;Password=Pelle#Tro1;Integrated Security=False;";
    internal const int Port = 23000;
    internal static readonly string Root = Path.Combine(Path.GetTempPath(), "pelletro-tests") + "/";
    static bool started;

    internal static void Start()
    {
        // Every test class calls Start from its constructor, and this guard runs the setup once
        // per process.
        if (started) return;
        started = true;
        // Files from an earlier run are removed so that file-exists checks start empty.
        if (Directory.Exists(Root)) Directory.Delete(Root, true);
        Directory.CreateDirectory(Root + "server");
        Directory.CreateDirectory(Root + "client");
        MakeDatabase("PelleTroTest");
        Server.staticApp.AppPath = Root + "server/";
        Server.staticApp.MyVER = "1.0.0.0";
        Server.staticApp.MyTitleName = "测试办公室";
        Server.staticApp.MyBrigName = "测试办公室";
        Server.staticApp.myFileName = "PelleTro";
        // These files are written before Init and Conn.Load, which read them.
        File.WriteAllText(Root + "server/Brig.BrG", Server.staticApi.JiaMi("ftp://127.0.0.1/|ftpupd|Pelle#Tro1|"));
        Server.staticUpdate.Init();
        WriteDataSet();
        Assert.True(Server.staticApp.Conn.Load(), Server.staticApp.Conn.LastErrorString);
        Server.staticApp.CreateDirs();
        // Myd is replaced by a delegate that discards its arguments.
        Server.frmLive.Myd = (m, t) => { };
        // Four consecutive ports, assigned to the same services as in PointClient.
        Assert.True(Server.staticCommand.StartListen("127.0.0.1", Port));
        Assert.True(Server.staticFileIO.StartListen("127.0.0.1", Port + 1));
        Assert.True(Server.staticPi.StartListen("127.0.0.1", Port + 2));
        Assert.True(Server.staticCash.AddListen("127.0.0.1", Port + 3));
        Thread.Sleep(300);
        //xdg-open hands a text file to a script that copies it to client/opened and stays a while
        Directory.CreateDirectory(Root + "xdg/applications");
        // The script keeps running for 3 seconds, so the started program is still counted when the
        // tests check Count.
        File.WriteAllText(Root + "xdg/open.sh", "cp \"$1\" " + Root + "client/opened\nexec sleep 3\n");
        File.WriteAllText(Root + "xdg/applications/pt-open.desktop", "[Desktop Entry]\nType=Application\nName=Open\nExec=/bin/sh " + Root + "xdg/open.sh %f\n");
        File.WriteAllText(Root + "xdg/mimeapps.list", "[Default Applications]\ntext/plain=pt-open.desktop\n");
        // xdg-open then takes text/plain's handler from this folder, not from the user's own
        // settings.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Root + "xdg");
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Root + "xdg");
        PointClient();
        // The users are inserted through the server's connection, so this must come after
        // Conn.Load.
        Sql("insert into UserLib (uid,uname,upass,uusbkey,utype,linestate,lastlogin) values ('u1','张三','p1','Ku1',1,'OFF',getdate())");
        Sql("insert into UserLib (uid,uname,upass,uusbkey,utype,linestate,lastlogin) values ('u2','李四','p2','Ku2',0,'OFF',getdate())");
        Sql("insert into TableUsersLib (ulid,tid,tname,uid,tuid,tuname) values ('sysu1','systable','无纸办公室','sys','u1','张三')");
    }

    //the client's folder and the test server's address, as frmNetSet would save them
    internal static void PointClient()
    {
        // Paths end in '/' because the tests build paths by concatenation.
        Client.staticApp.AppPath = Root + "client/";
        Client.staticApp.MyVER = "1.0.0.0";
        Client.staticNet.ServerIP = "127.0.0.1";
        Client.staticNet.ServerPort = Port;
        Client.staticNet.ServerFilePort = Port + 1;
        Client.staticNet.ServerPiPort = Port + 2;
        Client.staticNet.ServerMessPort = Port + 3;
    }

    internal static void WriteDataSet()
    {
        File.WriteAllText(Root + "server/DataSet.Bin", Server.staticApi.JiaMi("127.0.0.1|True|1433|sa|Pelle#Tro1|PelleTroTest|||AllTestOK|False"));
    }

    internal static void MakeDatabase(string name)
    {
        using (var c = new SqlConnection(Sa + "Database=master"))
        {
            c.Open();
            // Dropping fails when the database does not exist yet, and that error is ignored.
            try { new SqlCommand("drop database " + name, c).ExecuteNonQuery(); } catch (SqlException) { }
            new SqlCommand("create database " + name, c).ExecuteNonQuery();
            // The "use" prefix makes the schema script run in the new database, not in master.
            new SqlCommand("use " + name + ";" + File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data/PelleTro.sql")), c).ExecuteNonQuery();
        }
    }

    internal static bool Sql(string sql)
    {
        bool ok = Server.staticApp.Conn.Run(sql);
        Assert.True(ok, Server.staticApp.Conn.LastErrorString);
        return ok;
    }

    internal static string Ask(string cmd)
    {
        return Client.staticNet.GetDataFromServer(cmd);
    }

    //logs the client in as uid (LG ... New)
    internal static void As(string uid, string pass)
    {
        // The previous user's state is cleared before logging in.
        Client.staticUser.Clear();
        Assert.True(Client.frmLogin.Login(uid, pass), Client.staticNet.LastErrorString);
    }

    //runs the message loop until the condition holds (at most five seconds)
    internal static bool Pump(Func<bool> until, int ms = 5000)
    {
        DateTime end = DateTime.Now.AddMilliseconds(ms);
        // DoEvents lets Forms timers, such as the one in Boxes, tick on this thread.
        while (!until() && DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(20);
        }
        // The condition is checked once more, so a condition met right at the deadline still
        // counts.
        return until();
    }

    internal static void Invoke(object target, string method)
    {
        // target is passed as the sender to fit the (object, EventArgs) handler signature.
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            .Invoke(target, new object[] { target, EventArgs.Empty });
    }

    internal static T Field<T>(object target, string name)
    {
        return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }
}

//Answers every MessageBox that the code under test shows, and keeps their texts.
class Boxes : IDisposable
{
    internal readonly StringBuilder Seen = new StringBuilder();
    //the file name that a file dialog is given
    internal string FilePath;
    //the file dialog is cancelled instead
    internal bool Cancel;
    /// <summary>
    /// This is the last file dialog confirmed; if the same form is still open on a later tick, it
    /// is cancelled so it cannot loop.
    /// </summary>
    Form dialog;
    /// <summary>
    /// A Forms timer ticks only while a message loop runs, such as a modal dialog or Pump.
    /// </summary>
    readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };

    internal Boxes(DialogResult answer = DialogResult.OK)
    {
        timer.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms)
            {
                // With FilePath null, file dialogs are left alone.
                if (f.GetType().Name == "DialogForm" && FilePath != null)
                {
                    foreach (FieldInfo fi in f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                    {
                        FileDialog d = fi.GetValue(f) as FileDialog;
                        if (d == null) continue;
                        ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(d)).Text = FilePath;
                        string button = f == dialog || Cancel ? "cancelButton" : "openSaveButton";
                        dialog = f;
                        ((Button)typeof(FileDialog).GetField(button, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(d)).PerformClick();
                    }
                    break;
                }
                if (f.GetType().Name != "MessageBoxForm") continue;
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                Seen.Append(f.Text + ":" + (text == null ? "" : text.GetValue(f)) + "\n");
                // Setting DialogResult closes the modal box with this answer; only one form is
                // handled per tick.
                f.DialogResult = answer;
                break;
            }
        };
        timer.Start();
    }

    public override string ToString() { return Seen.ToString(); }

    public void Dispose() { timer.Stop(); timer.Dispose(); }
}
