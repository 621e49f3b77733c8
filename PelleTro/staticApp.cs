using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace PelleTro
{
    internal static class staticApp
    {
        internal static string MyVER = "";
        internal static string MyTitleName = "";
        internal static string MyBrigName = "";
        internal static string MyBrigPass = "";
        internal static string AppPath = "";
        internal static string myFileName = "";
        internal static bool Runing = false;
        internal static bool isExit = false;
        internal static frmLive MainForm;

        private static DataConn conn;
        internal static DataConn Conn
        {
            get
            {
                // Created on first access. The setter lets a caller replace the shared connection.
                if (conn == null) conn = new DataConn();
                return conn;
            }
            set { conn = value; }
        }

        /// <summary>
        /// Each directory helper ends in a backslash so callers can append file names directly.
        /// LocalPath is not applied to these.
        /// </summary>
        internal static string GetFilesDir() { return AppPath + "Files\\"; }
        internal static string GetEmailFileDir() { return AppPath + "EMail\\"; }
        internal static string GetTalkFileDir() { return AppPath + "Talk\\"; }
        internal static string GetUserUsbKeyFileDir() { return AppPath + "UsbKey\\"; }

        internal static void CreateDirs()
        {
            // Creates only the missing directories. AppPath must already end in a separator,
            // because the names are simply appended.
            string[] dirs = { GetFilesDir(), GetEmailFileDir(), GetTalkFileDir(), GetUserUsbKeyFileDir(),
                AppPath + "Log\\", AppPath + "Backup\\", AppPath + "temp\\", AppPath + "Data\\", AppPath + "Update\\", AppPath + "ClientUpdateFiles\\" };
            foreach (string d in dirs)
                if (!Directory.Exists(d)) Directory.CreateDirectory(d);
        }

        //LG 登录: 成功时 LG|OK|uid|uname|utype|uusbkey|
        internal static bool Login(string uid, string pass, out string answer)
        {
            // A null row means uid and password did not match, and only then does login fail.
            DataRow dr = Conn.RL(uid, pass);
            if (dr == null)
            {
                answer = "LG|NO|用户编号或者密码不正确!|";
                return false;
            }
            // Parameters bind by position: @p0 is uid, @p1 is the time.
            Conn.Run("update UserLib set linestate='ON',lastlogin=@p1 where uid=@p0", uid, DateTime.Now);
            // Reply fields are uid, uname, utype and uusbkey, each trimmed, with a trailing '|'.
            answer = "LG|OK|" + dr["uid"].ToString().Trim() + "|" + dr["uname"].ToString().Trim() + "|" + dr["utype"].ToString().Trim() + "|" + dr["uusbkey"].ToString().Trim() + "|";
            return true;
        }

        internal static void LogOut(string uid)
        {
            Conn.Run("update UserLib set linestate='OFF' where uid=@p0", uid);
        }

        //群组: tid<.L.>tname<.L.>uid`uname`linestate,... 群组之间以 <.T.> 分隔
        internal static string GetUserTables(string uid)
        {
            // The union returns each group once. 'systable' is included for every user.
            DataTable dt = Conn.Rt("select tid,tname from TableUsersLib where tuid=@p0 or uid=@p0 or tid='systable' union select tid,tname from UserTablesLib where uid=@p0", uid);
            if (dt == null) return "";
            StringBuilder sb = new StringBuilder();
            foreach (DataRow dr in dt.Rows)
            {
                string tid = dr["tid"].ToString().Trim();
                // One query per group. Members are joined by ',' and their fields by '`', for
                // example "g1<.L.>T<.L.>u1`A`ON,u2`B`OFF".
                DataTable us = Conn.Rt("select rtrim(t.tuid)+'`'+rtrim(t.tuname)+'`'+rtrim(u.linestate) as ttx from TableUsersLib t join UserLib u on u.uid=t.tuid where t.tid=@p0", tid);
                if (sb.Length > 0) sb.Append("<.T.>");
                // A failed member query leaves the member part empty, because Join returns "".
                sb.Append(tid + "<.L.>" + dr["tname"].ToString().Trim() + "<.L.>" + Join(us, ","));
            }
            return sb.ToString();
        }

        //子文件夹: did`dname`bootid`bootname`state 以 <.R.> 分隔
        internal static string GetDirsList(string did, string path, string uid)
        {
            return Join(Conn.Rt("select rtrim(did)+'`'+rtrim(dname)+'`'+rtrim(bootid)+'`'+rtrim(bootname)+'`'+rtrim(state) as ttx from DirsLib where bootid=@p0 and uid=@p1 order by dname", did, uid), "<.R.>");
        }

        //一页文件, 每个文件的属性以 ` 分隔, 第14项为是否允许另存为; 文件之间以 <.R.> 分隔
        internal static string GetFilesList(string did, string path, string uid, int page, out int sum)
        {
            sum = 0;
            // The whole list is read to count it, so sum is the total number of rows, not the
            // number on this page.
            DataTable dt = Conn.Rt("select f.* from DirFilesLib d join FilesLib f on f.fid=d.fid where d.did=@p0 and d.uid=@p1 order by d.fdatetime desc", did, uid);
            if (dt == null) return "";
            sum = dt.Rows.Count;
            int size = GetFileListPageSize();
            // This column order is the order on the wire. Counting from 0, fsaveas is index 14.
            string[] cols = { "fid", "fname", "flong", "ftype", "fdatetime", "fowerid", "fstate", "ftext", "fpublic", "fupdate", "frpback", "fdemo", "fpisum", "freadsum", "fsaveas", "fdang" };
            StringBuilder sb = new StringBuilder();
            // page is zero-based. With a size of 50, page 2 covers rows 100 to 149, and a page
            // past the end gives "".
            for (int i = page * size; i < sum && i < (page + 1) * size; i++)
            {
                string[] f = new string[cols.Length];
                for (int k = 0; k < cols.Length; k++) f[k] = dt.Rows[i][cols[k]].ToString().Trim();
                if (sb.Length > 0) sb.Append("<.R.>");
                sb.Append(string.Join("`", f));
            }
            return sb.ToString();
        }

        //CutDir | uid | did | 新上级ID | 新上级名
        internal static bool CutClientDir(string[] args)
        {
            // args[0] is the command word. Fewer than 5 fields returns false without touching the
            // database.
            return args.Length >= 5 && Conn.Run("update DirsLib set bootid=@p2,bootname=@p3 where uid=@p0 and did=@p1", args[1], args[2], args[3], args[4]);
        }

        //CutFile | uid | fid | 原目录ID | 新目录ID
        internal static bool CutClientFile(string[] args)
        {
            // Moves only the link whose current did equals args[3].
            return args.Length >= 5 && Conn.Run("update DirFilesLib set did=@p3 where uid=@p0 and fid=@p1 and did=@p2", args[1], args[2], args[3], args[4]);
        }

        //已读此文件的用户: uid`uname,...
        internal static string GetFileReadUserList(string uid, string fid)
        {
            return Join(Conn.Rt("select rtrim(d.uid)+'`'+rtrim(u.uname) as ttx from DirFilesLib d join UserLib u on u.uid=d.uid where d.fid=@p0 and d.did='MyReadFile'", fid), ",");
        }

        //查询结果的 ttx 列以 sep 连接; 查询失败时为空
        private static string Join(DataTable dt, string sep)
        {
            if (dt == null) return "";
            string[] rows = new string[dt.Rows.Count];
            for (int i = 0; i < rows.Length; i++) rows[i] = dt.Rows[i]["ttx"].ToString();
            return string.Join(sep, rows);
        }

        //请求头 ...|LLQQ| 之后的位置, 没有时为0
        internal static int FindKeyEndFromByteArray(byte[] data)
        {
            // Returns the index just past the first "|LLQQ|". For "GetAFile|x|10|LLQQ|" that is
            // 19, the whole length. A marker at position 0 returns 6, so 0 always means not found.
            byte[] key = Encoding.ASCII.GetBytes("|LLQQ|");
            for (int i = 0; i + key.Length <= data.Length; i++)
            {
                int k = 0;
                while (k < key.Length && data[i + k] == key[k]) k++;
                if (k == key.Length) return i + key.Length;
            }
            return 0;
        }

        internal static int GetFileListPageSize()
        {
            return 50;
        }

        internal static int GetUserNum()
        {
            // The "0" prefix makes an empty result parse as 0; "12" becomes "012", which is still
            // 12.
            return int.Parse("0" + Conn.Rk("select count(*) as ccc from UserLib", "ccc"));
        }

        internal static string GetQianMinProgram()
        {
            return AppPath + "QianMin.exe";
        }

        //程序的路径以 \ 连接, 在其他系统上换成本地的分隔符
        private static string LocalPath(string path)
        {
            // Paths are built with '\', which is swapped for the local separator.
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        internal static void RunExe(string path)
        {
            try
            {
                // Start failures are shown in a message box here, whereas RunUpdateExe lets them
                // propagate.
                Process.Start(LocalPath(path));
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, path);
            }
        }

        internal static void RunUpdateExe(string path, bool auto)
        {
            Process.Start(LocalPath(path), auto ? "AUTO" : "");
        }

        internal static string GetDateTime()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        internal static void DoEvents()
        {
            Application.DoEvents();
        }
    }
}
