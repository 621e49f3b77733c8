using System;
using System.Collections;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PelleTro
{
    //文件端口的一个连接:
    //SendAFile|fid|长度|uid|LLQQ|文件     GetAFile|fid|uid|
    //SendEMailFile|eid|长度|uid|LLQQ|文件 GetEMailFile|uid|eid|
    //SendTalkFile|talkid|fid|uid|文件名|长度|LLQQ|文件   GetTalkFile|talkid|fid|
    internal class FileData
    {
        private Socket send;
        private bool disposed = false;
        internal bool connOK = false;
        internal bool exitOK = false;
        private frmLive.OutMess Myd;
        private Thread thr;
        internal ArrayList ConnFiles;

        public FileData(Socket socket)
        {
            send = socket;
            connOK = true;
            Myd = frmLive.Myd;
        }

        internal void Start()
        {
            thr = new Thread(new ThreadStart(GotoRunFile));
            thr.Start();
        }

        internal void Stop()
        {
            // GotoRunFile calls Stop when it ends, and other code may call it too. The flag makes
            // the close, the list removal and the abort happen only once.
            if (disposed) return;
            disposed = true;
            connOK = false;
            exitOK = true;
            try
            {
                send.Close();
            }
            catch { }
            Myd = null;
            ConnFiles.Remove(this);
            thr.Abort();
            thr = null;
        }

        private void GotoRunFile()
        {
            byte[] buff = new byte[4096];
            try
            {
                int size = send.Receive(buff);
                // Only one read is parsed, so the whole header must come in the first packet. A
                // missing field throws here and the connection is closed with no reply.
                string[] dd = Encoding.Default.GetString(buff, 0, size).Split('|');
                Myd("F" + dd[0], "F");
                string rez = "";
                string redata = "";
                if (dd[0] == "SendAFile")
                {
                    if (staticSystem.CanGetFileFromClient(dd[1], dd[3], ref rez))
                    {
                        // buff and size are passed on so that file bytes which came in the same
                        // first read as the header count toward the file.
                        staticSystem.GetFile(dd[1], long.Parse(dd[2]), send, buff, size);
                        redata = "SendAFile|OK|" + dd[1] + "|";
                    }
                    else
                        redata = ReadToEnd() + staticSystem.lasterror;
                }
                else if (dd[0] == "GetAFile")
                {
                    if (staticSystem.CanSendFileToClient(dd[1], dd[2], ref rez))
                        staticSystem.SendFile(send, dd[1]);
                    else
                        redata = "Error|" + staticSystem.lasterror;
                }
                else if (dd[0] == "SendEMailFile")
                {
                    if (staticSystem.GetEmailFile(dd, send, buff, size))
                        redata = "SendEMailFile|OK|" + dd[1] + "|";
                    else
                        redata = ReadToEnd() + staticSystem.lasterror;
                }
                else if (dd[0] == "GetEMailFile")
                {
                    if (!staticSystem.SendEMailFile(dd[1], dd[2], send))
                        redata = "Error|" + staticSystem.lasterror;
                }
                else if (dd[0] == "SendTalkFile")
                {
                    if (staticSystem.GetTalkFile(dd, send, buff, size))
                        redata = "SendTalkFile|OK|" + dd[2] + "|";
                    else
                        redata = ReadToEnd() + staticSystem.lasterror;
                }
                else if (dd[0] == "GetTalkFile")
                {
                    if (!staticSystem.SendTalkFile(dd[1], dd[2], send))
                        redata = "Error|" + staticSystem.lasterror;
                }
                else
                    redata = "Error|服务器不接受此命令!";
                // When redata is empty, a download was already written to the socket, so no text
                // reply follows.
                if (redata != "") send.Send(Encoding.Default.GetBytes(redata));
                // Both directions are shut down before Stop closes the socket, whether the request
                // succeeded or not.
                send.Shutdown(SocketShutdown.Both);
            }
            catch (Exception e)
            {
                if (Myd != null) Myd("F" + e.Message, "F");
            }
            Stop();
        }

        //拒绝上传时读完客户端送来的文件, 然后回答 Error|原因
        private string ReadToEnd()
        {
            byte[] buff = new byte[4096];
            try
            {
                while (send.Receive(buff) > 0) { }
            }
            catch { }
            return "Error|";
        }
    }
}
