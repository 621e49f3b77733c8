using System;
using System.Windows.Forms;

namespace ZALLETRA_Client
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            staticApp.MyVER = Application.ProductVersion;
            // StartupPath ends in a backslash only at a drive root such as "C:\" (length 3).
            // Otherwise one is added, so AppPath always ends in "\": "D:\App" becomes "D:\App\".
            staticApp.AppPath = Application.StartupPath.Length == 3 ? Application.StartupPath : Application.StartupPath + @"\";
            staticApp.myFileName = Application.ProductName;

            // This must run after AppPath is set, because the Update folder is created under it.
            staticUpdate.Init();

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            if (!staticApp.LoadServerNetData())
                Application.Run(new frmNetSet());

            if (!staticNet.ConnServer())
            {
                MessageBox.Show(staticNet.LastErrorString, "连接服务器失败!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Run(new frmNetSet());
                // This is the second and last attempt, after the user has edited the network
                // settings. If it fails, the program exits.
                if (!staticNet.ConnServer())
                {
                    MessageBox.Show("经过设置网络连接也无法连接服务器,请检查后再试!", "无法连接而退出");
                    return;
                }
            }

            staticUser.Clear();
            Application.Run(new frmLogin());

            // The login form closes on both success and cancel, so only a set UserID together with
            // LoginOK lets startup continue.
            if (staticUser.UserID == "" || !staticUser.LoginOK)
            {
                MessageBox.Show("欢迎下次再来,谢谢!", "离开", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            frmMessage mes = new frmMessage();
            // SetMessage pumps the message loop, so the wait window paints while the blocking
            // steps below run.
            mes.Show(); mes.SetMessage("正在检查用户目录完整性... ...");
            staticFile.CreateUserDirs(staticUser.UserID);
            mes.SetMessage("正在同步办公成员列表... ...");
            staticApp.GetUserListTablesFromServer();
            if (staticApp.UserListTablesNum <= 0)
            {
                MessageBox.Show(staticNet.LastErrorString, "下载好友列表出错");
                return;
            }
            mes.SetMessage("正在检查未处理事务... ...");
            staticUser.LoadNetNotFileNum();
            staticApp.MyTables = new frmTable();
            mes.Close(); mes.Dispose();
            Application.Run(staticApp.MyTables);
            if (staticProcess.Count > 0)
            {
                if (MessageBox.Show("系统退出,系统打开的文件进程也将全部结束,是否同意?", "结束进程表", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                    staticProcess.KillProcessAll();
            }

            mes = new frmMessage();
            mes.Show(); mes.SetMessage("正在下线... ...");
            // LogOut is sent only for a session that actually logged in.
            if (staticUser.LoginOK) staticNet.GetDataFromServer("LogOut|" + staticUser.UserID + "|");
            mes.Close(); mes.Dispose();
        }
    }
}
