using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ZALLETRA_Client
{
    //与服务器的四个端口通讯, 每个连接一个请求
    internal static class staticNet
    {
        internal static string ServerIP = "127.0.0.1";
        internal static int ServerPort = 3000;
        internal static int ServerFilePort = 3001;
        internal static int ServerPiPort = 3002;
        internal static int ServerMessPort = 3003;
        internal static string LastErrorString = "";

        internal static bool ConnServer()
        {
            // The reply is expected as name|OK|server name, and d[2] becomes staticApp.MyNAME.
            string[] d = GetDataFromServer("CONN|" + staticApp.MyVER + "|").Split('|');
            if (d.Length < 3 || d[1] != "OK")
            {
                // "Error" here means Request failed and has already set LastErrorString from the
                // exception.
                if (d[0] != "Error") LastErrorString = "服务器回答不正确!";
                return false;
            }
            staticApp.MyNAME = d[2];
            return true;
        }

        //发送一个指令, 返回服务器的回答; 失败时为 Error
        internal static string GetDataFromServer(string cmd)
        {
            return GetDataFromServer(cmd, ServerPort);
        }

        //指令端口以外的端口 (批示端口) 上的指令
        internal static string GetDataFromServer(string cmd, int port)
        {
            byte[] r = Request(port, Encoding.Default.GetBytes(cmd), null);
            // A failed request gives the string "Error", so callers cannot tell it from a server
            // reply that says "Error".
            return r == null ? "Error" : Encoding.Default.GetString(r);
        }

        /// <summary>
        /// One connection per request, and the reply is everything read until the server closes.
        /// After a file, shutting down the send side tells the server the upload has ended. Without
        /// a file, the server must close after reading the header.
        /// </summary>
        private static byte[] Request(int port, byte[] head, string file)
        {
            try
            {
                using (Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    s.Connect(new IPEndPoint(IPAddress.Parse(ServerIP), port));
                    s.Send(head);
                    if (file != null)
                    {
                        s.SendFile(file);
                        s.Shutdown(SocketShutdown.Send);
                    }
                    MemoryStream ms = new MemoryStream();
                    byte[] buf = new byte[4096];
                    int n;
                    while ((n = s.Receive(buf)) > 0) ms.Write(buf, 0, n);
                    return ms.ToArray();
                }
            }
            catch (Exception e)
            {
                LastErrorString = e.Message;
                return null;
            }
        }

        //上传: 请求头 ...|LLQQ| 之后是文件, 回答 名称|OK|...
        private static bool SendToServer(int port, string head, string path)
        {
            byte[] r = Request(port, Encoding.Default.GetBytes(head), path);
            if (r == null) return false;
            string a = Encoding.Default.GetString(r);
            // Success only when the reply starts with the command name plus "|OK|", e.g.
            // "SendAFile|OK|". Otherwise the whole reply becomes LastErrorString.
            if (a.StartsWith(head.Split('|')[0] + "|OK|")) return true;
            LastErrorString = a;
            return false;
        }

        //下载: 回答 名称|...|LLQQ| 之后是文件, 或者 Error|原因
        private static bool GetFromServer(int port, string cmd, string path)
        {
            byte[] r = Request(port, Encoding.Default.GetBytes(cmd), null);
            if (r == null) return false;
            // k is the index just past the first "|LLQQ|". For a reply starting
            // "GetAFile|x|LLQQ|", k = 16 and the file is r[16..].
            int k = FindKeyEnd(r, "|LLQQ|");
            if (k <= 0 || !Encoding.Default.GetString(r, 0, k).StartsWith(cmd.Split('|')[0] + "|"))
            {
                LastErrorString = Encoding.Default.GetString(r);
                return false;
            }
            // Fail copies staticFile's error, so callers only need to read LastErrorString here.
            return staticFile.SaveFile(path, SubArray(r, k), true) || Fail(staticFile.LastErrorString);
        }

        private static bool Fail(string error)
        {
            LastErrorString = error;
            return false;
        }

        private static byte[] SubArray(byte[] r, int k)
        {
            byte[] b = new byte[r.Length - k];
            Array.Copy(r, k, b, 0, b.Length);
            return b;
        }

        internal static bool SendFileToServer(string path, string fid)
        {
            return SendToServer(ServerFilePort, "SendAFile|" + fid + "|" + new FileInfo(path).Length + "|" + staticUser.UserID + "|LLQQ|", path);
        }

        internal static bool GetFileFromServer(string fid, string path, long size)
        {
            return GetFromServer(ServerFilePort, "GetAFile|" + fid + "|" + staticUser.UserID + "|", path);
        }

        internal static bool SendEMailFileToServer(string eid, string path)
        {
            return SendToServer(ServerFilePort, "SendEMailFile|" + eid + "|" + new FileInfo(path).Length + "|" + staticUser.UserID + "|LLQQ|", path);
        }

        internal static bool GetEMailFileFromServer(string eid, string path)
        {
            return GetFromServer(ServerFilePort, "GetEMailFile|" + staticUser.UserID + "|" + eid + "|", path);
        }

        internal static bool SendTalkFileToServer(string talkID, string fid, string path)
        {
            return SendToServer(ServerFilePort, "SendTalkFile|" + talkID + "|" + fid + "|" + staticUser.UserID + "|" + Path.GetFileName(path) + "|" + new FileInfo(path).Length + "|LLQQ|", path);
        }

        //flag: 文件只发给了我一人
        internal static bool GetTalkFileFromServer(string talkID, string fid, string path, bool flag)
        {
            return path != "" && GetFromServer(ServerFilePort, "GetTalkFile|" + talkID + "|" + fid + "|", path);
        }

        internal static bool GetUserUsbKeyImageFromServer(string uid, string key, string path)
        {
            return GetFromServer(ServerPiPort, "GetUsbKeyFile|" + uid + "|" + key + "|", path);
        }

        internal static bool GetUserPiImageFromServer(string pid, string puid, string pmd5, string path)
        {
            return GetFromServer(ServerPiPort, "GetUserPiImageFile|" + staticUser.UserID + "|" + staticUser.UsbKey + "|" + pid + "|" + puid + "|" + pmd5 + "|", path);
        }

        //从 from 开始下一个 |MAIL| 分隔的位置, 没有时为0
        internal static int FindEMKeyEndFromByteArray(byte[] data, int from)
        {
            int k = FindKeyEnd(data, "|MAIL|", from);
            // Gives the start of "|MAIL|", i.e. the end minus 6. A match at index 0 also gives 0,
            // the same as no match.
            return k > 0 ? k - 6 : 0;
        }

        private static int FindKeyEnd(byte[] data, string key, int from = 0)
        {
            // The key is compared as ASCII bytes against the raw data. Returns 0 when it is not
            // found.
            byte[] b = Encoding.ASCII.GetBytes(key);
            for (int i = from; i + b.Length <= data.Length; i++)
            {
                int k = 0;
                while (k < b.Length && data[i + k] == b[k]) k++;
                if (k == b.Length) return i + b.Length;
            }
            return 0;
        }
    }
}
