using System;
using System.Diagnostics;
using System.IO;

namespace ZALLETRA_Client
{
    internal static class staticApp
    {
        internal static string MyVER = "";
        internal static string AppPath = "";
        internal static string myFileName = "";
        internal static string MyNAME = "";
        internal static string LastErrorString = "";
        internal static frmTable MyTables;
        //GetUserListTables 的回答: 群组以 <.T.> 分隔, 每个群组为 tid<.L.>tname<.L.>uid`uname`linestate,...
        internal static string[] UserListTables = new string[0];
        internal static int UserListTablesNum = 0;

        //frmNetSet 保存的网络设置: IP|指令端口|文件端口|审批端口|消息端口|
        internal static bool LoadServerNetData()
        {
            string[] d = staticFile.ReadFile(AppPath + "NetSet.bin").Split('|');
            // The trailing '|' yields a sixth, empty field, and only the first five are read. If a
            // port fails to parse, the method returns false, but fields already assigned stay
            // changed.
            if (d.Length < 5) return false;
            try
            {
                staticNet.ServerIP = d[0];
                staticNet.ServerPort = int.Parse(d[1]);
                staticNet.ServerFilePort = int.Parse(d[2]);
                staticNet.ServerPiPort = int.Parse(d[3]);
                staticNet.ServerMessPort = int.Parse(d[4]);
                return true;
            }
            catch
            {
                return false;
            }
        }

        internal static bool SaveServerNetData()
        {
            // Fields are written in the order LoadServerNetData reads them.
            return staticFile.SaveFile(AppPath + "NetSet.bin", System.Text.Encoding.Default.GetBytes(staticNet.ServerIP + "|" + staticNet.ServerPort + "|"
                + staticNet.ServerFilePort + "|" + staticNet.ServerPiPort + "|" + staticNet.ServerMessPort + "|"), true);
        }

        internal static void GetUserListTablesFromServer()
        {
            string[] d = staticNet.GetDataFromServer("GetUserListTables|" + staticUser.UserID + "|").Split('|');
            if (d.Length < 4 || d[1] != "OK")
            {
                // -1 marks a failed request, distinct from 0 groups.
                UserListTablesNum = -1;
                return;
            }
            // An empty group field gives zero groups rather than one empty group.
            UserListTables = d[3] == "" ? new string[0] : d[3].Split(new string[] { "<.T.>" }, StringSplitOptions.None);
            UserListTablesNum = UserListTables.Length;
        }

        //打开此类文件的程序, 没有时为空
        internal static string GetOpenExeForFileType(string ext)
        {
            // ext is ignored; xdg-open is used for every type when present.
            return File.Exists("/usr/bin/xdg-open") ? "/usr/bin/xdg-open" : "";
        }

        //路径以 \ 连接, 在其他系统上换成本地的分隔符
        private static string LocalPath(string path)
        {
            return path.Replace('\\', Path.DirectorySeparatorChar);
        }

        //文档交给本机打开此类文件的程序
        internal static int RunExe(string path)
        {
            return RunExe(path, GetOpenExeForFileType(Path.GetExtension(path)));
        }

        internal static int RunExe(string path, string program)
        {
            if (program == "") return 0;
            // The path is quoted so spaces stay within one argument.
            return Run(new ProcessStartInfo(program, "\"" + LocalPath(path) + "\"") { UseShellExecute = false });
        }

        private static int Run(ProcessStartInfo psi)
        {
            try
            {
                Process p = Process.Start(psi);
                if (p == null) return 0;
                staticProcess.Add(p);
                // A return of 0 means nothing was started.
                return p.Id;
            }
            catch (Exception e)
            {
                LastErrorString = e.Message;
                return 0;
            }
        }

        internal static bool UpdateFileReadOK(string fid, string uid)
        {
            string r = staticNet.GetDataFromServer("AddFileReadSum|" + fid + "|" + uid + "|");
            // Anything other than this prefix counts as failure, and the reply is kept in
            // LastErrorString.
            if (r.StartsWith("AddFileReadSum|OK|")) return true;
            LastErrorString = r;
            return false;
        }
    }
}
