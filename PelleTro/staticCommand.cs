using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
namespace PelleTro
{
	internal static class staticCommand
	{
		private static string ip = "127.0.0.1";

		private static int port = 3000;

		private static Thread Lis = null;

		/// <summary>
		/// This initial socket is closed and replaced in CommandListening before any bind.
		/// </summary>
		private static Socket Scmd = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

		private static frmLive.OutMess Myd;

		private static string lasterrorstring;

		internal static bool ListenOK = false;

		internal static ArrayList ConnUsers = new ArrayList(100);

		/// <summary>
		/// Makes Stop run only once per StartListen; StartListen resets it.
		/// </summary>
		private static bool isstoped = false;

		internal static string LastErrorString
		{
			get
			{
				return staticCommand.lasterrorstring;
			}
		}

		internal static string IP
		{
			get
			{
				return staticCommand.ip;
			}
			set
			{
				staticCommand.ip = value;
			}
		}

		internal static int Port
		{
			get
			{
				return staticCommand.port;
			}
			set
			{
				staticCommand.port = value;
			}
		}

		internal static bool StartListen()
		{
			staticCommand.isstoped = false;
			try
			{
				staticCommand.Myd = frmLive.Myd;
				staticCommand.Lis = new Thread(new ThreadStart(staticCommand.CommandListening));
				staticCommand.Myd("指令服务器:正在侦听中...", "C");
				// The flag is set before the thread starts so the accept loop runs. A later bind
				// failure does not change this method's true result; it shows up only as ListenOK
				// false and LastErrorString.
				staticCommand.ListenOK = true;
				staticCommand.Lis.Start();
				return true;
			}
			catch (Exception ex)
			{
				staticCommand.lasterrorstring = ex.Message;
				staticCommand.Myd("Command终止:" + staticCommand.lasterrorstring, "C");
				return false;
			}
		}

		private static void CommandListening()
		{
			try
			{
				staticCommand.Scmd.Close();
			}
			catch
			{
			}
			try
			{
				staticCommand.Scmd = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				// IPAddress.Parse throws on a malformed ip, and the bind catch handles that like a
				// bind error.
				staticCommand.Scmd.Bind(new IPEndPoint(IPAddress.Parse(staticCommand.ip), staticCommand.port));
				staticCommand.Scmd.Listen(50);
			}
			catch (Exception ex)
			{
				staticCommand.lasterrorstring = ex.Message;
				staticCommand.ListenOK = false;
				staticCommand.Scmd.Dispose();
				// Abort ends the thread here, so the return is never reached.
				Thread.CurrentThread.Abort();
				return;
			}
			while (staticCommand.ListenOK)
			{
				try
				{
					// Accept blocks. When Stop closes Scmd, Accept throws, and the catch clears
					// ListenOK and ends the loop.
					Socket socket = staticCommand.Scmd.Accept();
					UserData userData = new UserData(socket);
					staticCommand.ConnUsers.Add(userData);
					userData.ConnUser = staticCommand.ConnUsers;
					userData.Start();
				}
				catch (Exception ex)
				{
					staticCommand.lasterrorstring = ex.Message;
					staticCommand.ListenOK = false;
				}
			}
			staticCommand.Scmd.Close();
			staticCommand.Scmd.Dispose();
		}

		/// <summary>
		/// Stores the address and port, then runs the same start path as the parameterless
		/// overload.
		/// </summary>
		internal static bool StartListen(string ips, int ports)
		{
			staticCommand.ip = ips;
			staticCommand.port = ports;
			return staticCommand.StartListen();
		}

		private static void ReMoveAllItem()
		{
			// Locks ConnUsers while each UserData is stopped.
			lock (staticCommand.ConnUsers)
			{
				foreach (UserData userData in staticCommand.ConnUsers)
				{
					userData.Stop();
				}
			}
		}

		internal static void Stop()
		{
			if (staticCommand.isstoped)
			{
				return;
			}
			staticCommand.isstoped = true;
			staticCommand.ListenOK = false;
			// The thread is aborted before the socket is closed; the connections are stopped
			// afterwards and the list is cleared.
			staticCommand.Lis.Abort();
			staticCommand.Scmd.Close();
			staticCommand.ReMoveAllItem();
			staticCommand.ConnUsers.Clear();
		}
	}
}
