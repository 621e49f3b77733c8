using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Net.Sockets;
namespace PelleTro
	{
	//=======PiStaticFile说明=========================
	//基于Socket 的插件通讯 静态函数集
	public static class staticFile
		{
		#region==========属性区=================================================
		//属性区
		public static string LastErrorString
			{
			get
				{
				return lasterror;
				}
			}
		private static string lasterror = "";
		//属性区 完毕
		#endregion
		#region==========内部函数================================================
		internal static bool SaveFile(string path, byte[] data, bool fm)
			{
			//执行文件的写入
			FileStream FS = null;
			try
				{
				// With fm false, an existing longer file keeps its bytes past data.Length.
				FS = new FileStream(path, (fm) ? FileMode.Create : FileMode.OpenOrCreate);
				FS.Write(data, 0, data.Length);
				FS.Close();
				FS.Dispose();
				return true;
				}
			catch (Exception Me)
				{
				if (FS != null) FS.Close();
				lasterror = Me.Message;
				return false;
				}
			}
		internal static string ReadFile(string PMain)
			{
			if (!File.Exists(PMain)) return "";
			FileStream FS = null;
			try
				{
				FS = new FileStream(PMain, FileMode.Open);
				long fsl = FS.Length;
				int HadRead = 0;
				byte[] bb = new byte[fsl];
				// The checked cast throws for files over int.MaxValue bytes; that, like a missing
				// file, yields an empty string.
				HadRead = FS.Read(bb, 0, checked((int)fsl));
				FS.Close();
				FS.Dispose();
				// Decoded with the system's default ANSI code page.
				return System.Text.Encoding.Default.GetString(bb, 0, HadRead);
				}
			catch (Exception Me)
				{
				if (FS != null) FS.Close();
				lasterror = Me.ToString();
				return "";
				}
			}
		internal static string GetSystemData()
			{
			String guid = Guid.NewGuid().ToString();
			String Sguid = guid.Substring(4, 6);
			Sguid = "zalletra13";
			// Always returns this fixed string.
			return Sguid;
			}
		internal static bool KillDataSetFile()
			{
			string fname = staticApp.AppPath + "DataSet.Bin";
			File.Delete(fname);
			return true;
			}
		#endregion
		}
	}
