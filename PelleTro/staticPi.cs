using System;
using System.Collections;
using System.Threading;
using System.Net;
using System.Net.Sockets;
namespace PelleTro
{
	#region==========Pi插件服务端类==============================================
	//=======Pi服务端说明=========================
	//基于Socket的插件 设计与发现
	internal static class staticPi
		{
		#region==========变量区=================================================
		//内部变量
		private static frmLive.OutMess Myd;
		private static Thread Pis;
		private static string lasterrorstring;
		private static Socket Spis;
		//内部变量 完毕
		//属性变量
		//用户变量
		private static string ip= "127.0.0.1";
		private static int port = 3001;
		//用户变量 完毕
		//全局变量
		private static ArrayList ConnPis=new ArrayList();
		private static bool isstoped = false;
		internal static bool ListenOK = false;
		//全局变量 完毕
		//属性变量 完毕
		#endregion
		#region==========内部函数================================================
		internal static bool StartListen(string ips,int ports)
			{
			ip = ips;
			port = ports;
			return StartListen();
			}
		private static bool StartListen()
			{
			isstoped = false;
			try
				{
				Myd = frmLive.Myd;
				Pis = new Thread(new ThreadStart(PiListening));
				Myd("审批服务器:正在侦听中...", "P");
				// Set before the thread starts so the accept loop runs; the thread clears it again
				// if binding fails.
				ListenOK = true;
				Pis.Start();
				return true;
				}
			catch (Exception Me)
				{
				lasterrorstring = Me.Message;
				Myd("PiSystem终止:" + lasterrorstring, "P");
				return false;
				}
			}
		private static void PiListening()
			{
			//操作PiSocket 的侦听
			try
				{
				// Closes a socket left from an earlier run; on the first run Spis is null and the
				// exception is swallowed.
				Spis.Close();
				}
			catch
				{
				}
			try
				{
				Spis = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				Spis.Bind(new IPEndPoint(IPAddress.Parse(ip), port));
				Spis.Listen(50);
				}
			catch (Exception Me)
				{
				lasterrorstring = Me.Message;
				ListenOK = false;
				return;
				}
			while (ListenOK)
				{
				try
					{
					// Blocks until a client connects; closing Spis from Stop makes this throw and
					// ends the loop.
					Socket S = Spis.Accept();
					PiData PS = new PiData(S);
					ConnPis.Add(PS);
					PS.Connpis = ConnPis;
					PS.Start();
					}
				catch (Exception Me)
					{
					lasterrorstring = Me.Message;
					ListenOK = false;
					break;
					}
				}
			// Reached on any accept failure, so every connection is released.
			Stop();
			}
		internal static void Stop()
			{
			if (isstoped) return;
			isstoped = true;
			if (Pis != Thread.CurrentThread) Pis.Abort();
			ListenOK = false;
			Spis.Close();
			Spis.Dispose();
			ReMoveAllItem();
			ConnPis.Clear();
			}
		private static void ReMoveAllItem()
			{
			lock (ConnPis)
				{
				foreach (PiData PC in ConnPis)
					{
					PC.Stop();
					}
				}
			}
		#endregion
		}
	#endregion
	}
