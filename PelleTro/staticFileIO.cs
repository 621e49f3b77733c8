/*
 * Runs the file server, following the same pattern as the command server but on port 3001 by
 * default. Each accepted socket becomes a FileData, which is added to ConnFiles, handed that list
 * and started. When the accept loop ends for any reason, FileListening closes the socket, reports
 * the end through Myd and calls Stop itself. Stop skips the thread abort when called from that
 * listening thread.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
namespace PelleTro
{
	internal static class staticFileIO
	{
		private static string ip = "127.0.0.1";

		private static int port = 3001;

		private static Thread Fis = null;

		private static Socket Sfile = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

		private static frmLive.OutMess Myd;

		private static string lasterrorstring;

		internal static bool ListenOK = false;

		internal static ArrayList ConnFiles = new ArrayList(100);

		private static bool isstoped = false;

		internal static string LastErrorString
		{
			get
			{
				return staticFileIO.lasterrorstring;
			}
		}

		internal static string IP
		{
			get
			{
				return staticFileIO.ip;
			}
			set
			{
				staticFileIO.ip = value;
			}
		}

		internal static int Port
		{
			get
			{
				return staticFileIO.port;
			}
			set
			{
				staticFileIO.port = value;
			}
		}

		internal static bool StartListen(string ips, int ports)
		{
			staticFileIO.ip = ips;
			staticFileIO.port = ports;
			return staticFileIO.StartListen();
		}

		/// <summary>
		/// Private; callers go through the overload that sets ip and port first.
		/// </summary>
		private static bool StartListen()
		{
			staticFileIO.isstoped = false;
			try
			{
				staticFileIO.Myd = frmLive.Myd;
				staticFileIO.Fis = new Thread(new ThreadStart(staticFileIO.FileListening));
				staticFileIO.Myd("文件服务器:正在侦听中...", "F");
				// Set before the thread starts. Bind failures show up later only as ListenOK false
				// and LastErrorString, not in this return value.
				staticFileIO.ListenOK = true;
				staticFileIO.Fis.Start();
				return true;
			}
			catch (Exception ex)
			{
				staticFileIO.Myd("File终止:" + ex.Message, "F");
				return false;
			}
		}

		private static void FileListening()
		{
			try
			{
				staticFileIO.Sfile.Close();
			}
			catch
			{
			}
			try
			{
				staticFileIO.Sfile = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				staticFileIO.Sfile.Bind(new IPEndPoint(IPAddress.Parse(staticFileIO.ip), staticFileIO.port));
				staticFileIO.Sfile.Listen(50);
			}
			catch (Exception ex)
			{
				staticFileIO.lasterrorstring = ex.Message;
				staticFileIO.ListenOK = false;
				staticFileIO.Sfile.Dispose();
				// Abort ends the thread, so the return is never reached and the Stop call at the
				// end of this method never runs on this path.
				Thread.CurrentThread.Abort();
				return;
			}
			while (staticFileIO.ListenOK)
			{
				try
				{
					Socket socket = staticFileIO.Sfile.Accept();
					FileData fileData = new FileData(socket);
					staticFileIO.ConnFiles.Add(fileData);
					fileData.ConnFiles = staticFileIO.ConnFiles;
					fileData.Start();
				}
				catch
				{
					// Any Accept exception ends the loop, including the one raised when Stop
					// closes Sfile.
					staticFileIO.ListenOK = false;
					break;
				}
			}
			staticFileIO.Sfile.Close();
			staticFileIO.Sfile.Dispose();
			staticFileIO.Myd("文件服务器结束!", "F");
			// Here Stop runs on the listening thread, which is why Stop compares Fis with the
			// current thread.
			staticFileIO.Stop();
		}

		internal static void Stop()
		{
			if (staticFileIO.isstoped)
			{
				return;
			}
			staticFileIO.isstoped = true;
			staticFileIO.ListenOK = false;
			// Skipping Abort on its own thread lets FileListening's call finish the socket close
			// and connection cleanup.
			if (staticFileIO.Fis != Thread.CurrentThread) staticFileIO.Fis.Abort();
			staticFileIO.Sfile.Close();
			staticFileIO.ReMoveAllItem();
			staticFileIO.ConnFiles.Clear();
		}

		private static void ReMoveAllItem()
		{
			// Locks ConnFiles while each FileData is stopped.
			lock (staticFileIO.ConnFiles)
			{
				foreach (FileData fileData in staticFileIO.ConnFiles)
				{
					fileData.Stop();
				}
			}
		}
	}
}
