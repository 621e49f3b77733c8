/*
 * Main runs the startup sequence. It sets shared values in staticApp and allows one instance per
 * product name and version through a named mutex. It loads the registration, makes sure a data
 * connection is configured, shows the login dialog and finally runs frmLive.
 */
using System;
using System.Threading;
using System.Windows.Forms;
namespace PelleTro
{
	internal sealed class Program
	{
		[STAThread]
		private static void Main(string[] args)
		{
			staticApp.MyVER = Application.ProductVersion;
			staticApp.MyTitleName = "绿柳青青无纸化办公室";
			staticApp.MyBrigName = staticApp.MyTitleName;
			staticApp.MyBrigPass = "12345678";
			// A three-character StartupPath is a drive root such as C:\ that already ends in a
			// backslash; any other path gets one appended.
			staticApp.AppPath = ((Application.StartupPath.Length == 3) ? Application.StartupPath : (Application.StartupPath + "\\"));
			staticApp.myFileName = Application.ProductName;
			staticUpdate.Init();
			bool createdNew;
			Mutex mutex = new Mutex(false, Application.ProductName + Application.ProductVersion, out createdNew);
			if (!createdNew)
			{
				MessageBox.Show("程序已经运行，本次运行自动退出!", "重复运行限制");
				Application.Exit();
				return;
			}
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			if (!staticSetup.LoadSetup())
			{
				MessageBox.Show("软件还没注册，只能有五个用户,功能不限！", "试用版");
			}
			if (!staticApp.Conn.Load())
			{
				Application.Run(new frmDataConnSet());
			}
			// The connection settings are reloaded after frmDataConnSet closes; if they still
			// fail, Main exits.
			if (!staticApp.Conn.Load())
			{
				MessageBox.Show("没有成功配置数据源，系统无法启动!");
				return;
			}
			new frmLogins().ShowDialog();
			// If MyTitleName is empty after the login dialog, Main exits without showing frmLive.
			if (staticApp.MyTitleName == "")
			{
				return;
			}
			staticApp.CreateDirs();
			Application.Run(new frmLive());
			// KeepAlive keeps the mutex from being collected until frmLive closes, which keeps the
			// single-instance lock held.
			GC.KeepAlive(mutex);
		}
	}
}
