using System;
using System.Collections;
using System.Net.Sockets;
using System.Text;
using System.Threading;
namespace PelleTro
{
	internal class PiData
	{
		private Socket Psend;

		internal bool connOK;

		private frmLive.OutMess Myd;

		internal bool exitOK = false;

		private Thread thr;

		internal ArrayList Connpis;

		private bool isstoped = false;

		private string lasterror = "";

		public PiData(Socket socket)
		{
			this.Psend = socket;
			this.connOK = true;
			this.Myd = frmLive.Myd;
		}

		internal void Start()
		{
			this.thr = new Thread(new ThreadStart(this.GotoRunPis));
			this.thr.Start();
		}

		private void GotoRunPis()
		{
			try
			{
				string text = "";
				byte[] array = new byte[4096];
				int size = this.Psend.Receive(array);
				text = Encoding.Default.GetString(array, 0, size);
				string[] array2 = text.Split(new char[]
				{
					'|'
				});
				this.Myd("PisSystem指令:" + array2[0], "P");
				if (array2[0] == "GetFilePisData")
				{
					string filePisData = staticSystem.GetFilePisData(array2[1], array2[2]);
					string text2 = "";
					if (filePisData != "")
					{
						text2 = "GetFilePisData|OK|" + array2[1] + "|" + filePisData;
					}
					else
					{
						text2 = "GetFilePisData|NO|没有找到信息," + staticSystem.lasterror + "|";
					}
					this.Myd("请求文件批示信息:" + array2[1], "P");
					this.Psend.Send(Encoding.Default.GetBytes(text2));
				}
				else if (array2[0] == "GetUsbKeyFile")
				{
					bool flag = false;
					if (staticSystem.GetUserUsbKey(array2[1]) == array2[2] && array2[2] != "" && staticSystem.SendUserUsbKeyFile(this.Psend, array2[1], array2[2]))
					{
						flag = true;
					}
					if (!flag)
					{
						string text2 = "Error|" + staticSystem.lasterror;
						this.Psend.Send(Encoding.Default.GetBytes(text2));
					}
				}
				else if (array2[0] == "GetUserPiImageFile")
				{
					bool flag = false;
					if (staticSystem.GetUserUsbKey(array2[1]) == array2[2] && array2[2] != "" && staticSystem.SendUserPiImageFile(this.Psend, array2[3], array2[4], array2[5]))
					{
						flag = true;
					}
					if (!flag)
					{
						string text2 = "Error|" + staticSystem.lasterror;
						this.Psend.Send(Encoding.Default.GetBytes(text2));
					}
				}
				else if (array2[0] == "CreateFilePiData")
				{
					string text2 = "";
					if (staticSystem.CreateFilePiData(array2))
					{
						text2 = "CreateFilePiData|OK";
					}
					else
					{
						text2 = "Error|" + staticSystem.lasterror + "|";
					}
					this.Psend.Send(Encoding.Default.GetBytes(text2));
				}
				else if (array2[0] == "SendAPiImageFile")
				{
					this.Myd("接受文件:" + array2[1], "P");
					staticSystem.GetPiImageFile(array2[1], array2[2], long.Parse(array2[3]), this.Psend, array, size);
				}
			}
			catch (Exception ex)
			{
				this.lasterror = ex.Message;
			}
			try { this.Psend.Shutdown(SocketShutdown.Both); }
			catch { }
			this.exitOK = true;
			this.Stop();
		}

		internal void Stop()
		{
			if (this.isstoped)
			{
				return;
			}
			this.isstoped = true;
			this.Psend.Close();
			this.Psend.Dispose();
			this.Connpis.Remove(this);
			this.Myd = null;
			this.thr.Abort();
		}
	}
}
