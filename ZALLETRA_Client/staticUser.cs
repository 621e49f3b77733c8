namespace ZALLETRA_Client
{
    internal static class staticUser
    {
        internal static string UserID = "";
        internal static string UserName = "";
        internal static string UserType = "";
        internal static string UsbKey = "";
        internal static bool LoginOK = false;
        //GetUserNotData: 新版本,未读文件,未批文件,0,待更新文件,未读公告,未读邮件
        internal static string[] NotData = new string[0];

        /// <summary>
        /// NotData is not reset here.
        /// </summary>
        internal static void Clear()
        {
            UserID = "";
            UserName = "";
            UserType = "";
            UsbKey = "";
            LoginOK = false;
        }

        internal static bool LoadNetNotFileNum()
        {
            string[] d = staticNet.GetDataFromServer("GetUserNotData|" + UserID + "|" + staticApp.MyVER + "|").Split('|');
            // The reply is expected as name|OK|x|comma list. On failure NotData keeps its previous
            // value.
            if (d.Length < 4 || d[1] != "OK") return false;
            NotData = d[3].Split(',');
            return true;
        }
    }

    internal static class staticProcess
    {
        private static System.Collections.Generic.List<System.Diagnostics.Process> list = new System.Collections.Generic.List<System.Diagnostics.Process>();

        internal static int Count
        {
            get
            {
                // Exited processes are dropped on each read of Count.
                lock (list) list.RemoveAll(HasExited);
                return list.Count;
            }
        }

        private static bool HasExited(System.Diagnostics.Process p)
        {
            try
            {
                return p.HasExited;
            }
            catch
            {
                // A process whose state cannot be read counts as exited and is dropped.
                return true;
            }
        }

        internal static void Add(System.Diagnostics.Process p)
        {
            lock (list) list.Add(p);
        }

        internal static void KillProcessAll()
        {
            lock (list)
            {
                // Kill errors are ignored, and the list is emptied either way.
                foreach (System.Diagnostics.Process p in list)
                {
                    try
                    {
                        if (!p.HasExited) p.Kill();
                    }
                    catch { }
                }
                list.Clear();
            }
        }
    }
}
