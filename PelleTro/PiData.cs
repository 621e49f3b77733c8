/*
 * Serves one accepted socket on its own thread, answering a single request and then shutting the
 * connection down. GotoRunPis reads one buffer and splits it on '|'. It dispatches on the first
 * field to staticSystem helpers and sends back a '|'-separated reply, or an Error reply carrying
 * staticSystem.lasterror. Stop closes the socket, removes the object from the shared Connpis list
 * and aborts the worker thread. Connpis must be assigned before Start, because Stop always removes
 * from it.
 */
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

		/// <summary>
		/// Lets Stop run its cleanup at most once; later calls return at once.
		/// </summary>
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
				byte[] buffer = new byte[4096];
				// A single Receive supplies the whole request. A missing field raises
				// IndexOutOfRangeException, which the outer catch stores in lasterror.
				int size = this.Psend.Receive(buffer);
				string[] request = Encoding.Default.GetString(buffer, 0, size).Split('|');
				this.Myd("PisSystem指令:" + request[0], "P");
				if (request[0] == "GetFilePisData")
				{
					string filePisData = staticSystem.GetFilePisData(request[1], request[2]);
					string answer = "";
					// An empty result from GetFilePisData counts as not found and produces a NO
					// reply.
					if (filePisData != "")
					{
						answer = "GetFilePisData|OK|" + request[1] + "|" + filePisData;
					}
					else
					{
						answer = "GetFilePisData|NO|没有找到信息," + staticSystem.lasterror + "|";
					}
					this.Myd("请求文件批示信息:" + request[1], "P");
					this.Psend.Send(Encoding.Default.GetBytes(answer));
				}
				else if (request[0] == "GetUsbKeyFile")
				{
					bool sent = false;
					// The && chain runs in order, so SendUserUsbKeyFile is reached only when
					// request[2] is non-empty and equals the stored key. Any false result sends an
					// Error reply instead.
					if (staticSystem.GetUserUsbKey(request[1]) == request[2] && request[2] != "" && staticSystem.SendUserUsbKeyFile(this.Psend, request[1], request[2]))
					{
						sent = true;
					}
					if (!sent)
					{
						string answer = "Error|" + staticSystem.lasterror;
						this.Psend.Send(Encoding.Default.GetBytes(answer));
					}
				}
				else if (request[0] == "GetUserPiImageFile")
				{
					bool sent = false;
					if (staticSystem.GetUserUsbKey(request[1]) == request[2] && request[2] != "" && staticSystem.SendUserPiImageFile(this.Psend, request[3], request[4], request[5]))
					{
						sent = true;
					}
					if (!sent)
					{
						string answer = "Error|" + staticSystem.lasterror;
						this.Psend.Send(Encoding.Default.GetBytes(answer));
					}
				}
				else if (request[0] == "CreateFilePiData")
				{
					string answer = "";
					if (staticSystem.CreateFilePiData(request))
					{
						answer = "CreateFilePiData|OK";
					}
					else
					{
						answer = "Error|" + staticSystem.lasterror + "|";
					}
					this.Psend.Send(Encoding.Default.GetBytes(answer));
				}
				else if (request[0] == "SendAPiImageFile")
				{
					this.Myd("接受文件:" + request[1], "P");
					// The raw buffer and received byte count go to GetPiImageFile along with the
					// header fields. long.Parse throws FormatException on a non-numeric length,
					// and the catch below handles it.
					staticSystem.GetPiImageFile(request[1], request[2], long.Parse(request[3]), this.Psend, buffer, size);
				}
			}
			catch (Exception ex)
			{
				this.lasterror = ex.Message;
			}
			// Shutdown failures are ignored so that Stop still runs.
			try { this.Psend.Shutdown(SocketShutdown.Both); }
			catch { }
			this.exitOK = true;
			// Stop is called on the worker thread here, so the thr.Abort at its end aborts the
			// current thread.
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
			// Removal relies on Connpis having been set by whoever created this object.
			this.Connpis.Remove(this);
			this.Myd = null;
			this.thr.Abort();
		}
	}
}
