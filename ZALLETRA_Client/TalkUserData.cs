using System;
using System.Collections;
using System.Threading;
using System.Net.Sockets;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace ZALLETRA_Client
{
    /// <summary>
    /// One connected talk peer. Its own thread reads lines from socket and relays them to the other
    /// peers in UserList, which is keyed by user ID. A null value there means that user has left.
    /// </summary>
    class TalkUserData
    {
        bool working = false;
        bool disposed = false;
        public string UserID;
        public string UserName;
        public Socket socket;
        private Thread mythr;
        public frmTalking My;
        public Hashtable UserList;
        string LastErrorString;

        /// <summary>
        /// socket, UserList and My must be set before Start, because Running uses them at once.
        /// </summary>
        internal void Start()
        {
            working = true;
            mythr = new Thread(new ThreadStart(Running));
            mythr.Start();
        }
        private void Running()
        {
            while (working)
            {
                try
                {
                    int recNum = 0;
                    byte[] bRec = new byte[4096];
                    string rstr = "";
                    try
                    {
                        recNum = socket.Receive(bRec, SocketFlags.None);
                        // Receive returning 0 means the peer closed the connection, which ends the
                        // loop.
                        if (recNum > 0)
                        {
                            MemoryStream msBuffer = new MemoryStream();
                            // Collects only what is already buffered (Available > 0) and does not
                            // wait for more data.
                            while (recNum > 0)
                            {
                                msBuffer.Write(bRec, 0, recNum);
                                if (socket.Available > 0)
                                    recNum = socket.Receive(bRec, SocketFlags.None);
                                else
                                    break;

                            }
                            if (msBuffer.Length > 0)
                                rstr = System.Text.Encoding.Default.GetString(msBuffer.ToArray()).TrimEnd('\0');

                            msBuffer.Close();
                            msBuffer.Dispose();
                        }
                        else
                            working = false;
                    }
                    catch
                    {
                        // A receive error ends the loop. The empty string yields no lines, so
                        // nothing below runs.
                        rstr = "";
                        working = false;
                    }
                    //每条消息以换行结束, 一次读到的几条逐条处理
                    foreach (string rline in rstr.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        // Talking|target|sender name|text. Target AdminUser or the local user's
                        // own ID is shown here, ALL goes to everyone, and any other target is
                        // forwarded to that ID.
                        string[] ss = rline.Split('|');
                        if (ss[0] == "Talking")
                        {
                            if (ss[1] == "AdminUser" || ss[1] == staticUser.UserID)
                            {
                                My.ShowMessage("[ " + ss[2] + " ]对[ 我 ]说:\r\n    " + ss[3]);
                            }
                            else
                                if (ss[1] == "ALL")
                                {
                                    //发给所有用户
                                    string ms = "";
                                    lock (UserList)
                                    foreach (DictionaryEntry v in UserList)
                                    {
                                        if (v.Value != null)
                                        {
                                            TalkUserData td = (TalkUserData)v.Value;
                                            // The sender is skipped by comparing names, not IDs.
                                            if (td.socket != null && td.UserName != ss[2].TrimEnd('\0'))
                                            {
                                                try
                                                {
                                                    ms = "Talking|ALL|" + ss[2] + "|" + ss[3];
                                                    td.SendMess(ms);
                                                }
                                                catch
                                                {
                                                    SendMess("Error|" + td.UserID + "发送失败!");
                                                }
                                            }
                                        }
                                    }
                                    My.ShowMessage("[ " + ss[2] + " ]对[ 大家 ]说:\r\n    " + ss[3]);
                                }
                                else
                                {
                                    // A key with a null value (a user who left) passes this check,
                                    // but nothing is sent and no error is returned.
                                    if (UserList.ContainsKey(ss[1]))
                                    {
                                        string ms = "Talking|" + ss[1] + "|" + ss[2] + "|" + ss[3];
                                        if (UserList[ss[1]] != null)
                                        {
                                            ((TalkUserData)UserList[ss[1]]).SendMess(ms);
                                        }
                                    }
                                    else
                                        SendMess("Error|无法连接或者已下线!");
                                }
                        }
                        else
                            if (ss[0] == "SendFileMess")
                            {
                                // The sender field is replaced with this connection's UserID.
                                // Fields 2 to 5 pass through unchanged.
                                string ms = ss[0] + "|" + UserID + "|" + ss[2] + "|" + ss[3] + "|" + ss[4] + "|" + ss[5];
                                if (ss[1] == "ALL")
                                {
                                    //Foreach用户
                                    lock (UserList)
                                    foreach (object v in UserList.Values)
                                    {
                                        TalkUserData td = (TalkUserData)v;
                                        // Null entries (users who left) and the sender are
                                        // skipped.
                                        if (td != null && td.socket != null && td.UserID != UserID)
                                        {
                                            try
                                            {
                                                td.SendMess(ms);
                                            }
                                            catch
                                            {
                                                SendMess("Error|发送失败!");
                                            }
                                        }
                                    }
                                    My.ShowFileMessage(UserID, ms);
                                }
                                else
                                    if (ss[1] == "AdminUser" || ss[1] == staticUser.UserID)
                                        My.ShowFileMessage(UserID, ms);
                                    else
                                    {
                                        if (UserList[ss[1]] != null)
                                        {
                                            TalkUserData td = (TalkUserData)UserList[ss[1]];
                                            if (td != null && td.socket != null)
                                            {
                                                try
                                                {
                                                    td.SendMess(ms);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                    }
                            }
                            else
                                if (ss[0] == "PublicMessage")
                                {
                                    //发起公告   PublicMessage|Group/All|UserID|Message
                                    lock (UserList)
                                    foreach (object v in UserList.Values)
                                    {
                                        TalkUserData td = (TalkUserData)v;
                                        if (td != null && td.socket != null && td.UserID != UserID)
                                        {
                                            try
                                            {
                                                // Public messages are relayed exactly as received.
                                                td.SendMess(rline);
                                            }
                                            catch
                                            {
                                                SendMess("Error|发送失败!");
                                            }
                                        }
                                    }
                                    My.ShowPublicMessage(ss[2], ss[3]);
                                }
                                else
                                    if (ss[0] == "OutTalk")
                                    {
                                        // 离开处理
                                        My.SetUserState(UserID, "OFF");
                                        // Every other live peer is told this user is off before
                                        // the loop ends. Stop runs after the loop.
                                        lock (UserList)
                                        foreach (DictionaryEntry v in UserList)
                                        {
                                            if (v.Value != null && ((TalkUserData)v.Value).socket != null && ((TalkUserData)v.Value).UserID != UserID)
                                            {
                                                ((TalkUserData)v.Value).SendMess("TalkOFF|" + UserID);
                                            }
                                        }
                                        working = false;
                                    }
                                    else
                                    {
                                        // An unknown command gets an error reply but keeps the
                                        // connection open.
                                        SendMess("Error|无法识别的命令!");
                                    }
                    }
                }
                catch (Exception e)
                {
                    LastErrorString = e.Message;
                    // Any other exception also ends the loop, and Stop then runs.
                    working = false;
                }
            }
            Stop();
        }
        internal void SendMess(string mess)
        {
            if (socket != null)
            {
                try
                {
                    socket.Send(new byte[0]);
                    // Each message ends with \r\n, which Running splits on. Send errors are
                    // swallowed.
                    socket.Send(System.Text.Encoding.Default.GetBytes(mess + "\r\n"));
                }
                catch
                {
                }
            }
        }
        internal void Stop()
        {
            try
            {
                // The disposed flag makes Stop run only once, whether it is reached from Running
                // or called from outside.
                if (disposed)
                    return;
                disposed = true;
                working = false;
                if (socket != null)
                {
                    try { socket.Shutdown(SocketShutdown.Both); }
                    catch { }
                    // Closing the socket makes a blocking Receive in Running fail, so that loop
                    // ends too.
                    socket.Close();
                    socket.Dispose();
                }
                // The key is kept with a null value rather than removed. The rest of this class
                // treats null as offline.
                lock (UserList) UserList[UserID] = null;
                My.ShowMessage("[系统信息]会员[ " + UserName + " ]离开会议!");
                mythr.Abort(); mythr = null;
            }
            catch
            {
            }
        }
    }
}
