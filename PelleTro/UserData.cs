/*
 * Handles one client request per accepted socket on its own worker thread. It reads the bytes that
 * have arrived, decodes them with the system default encoding and splits them on '|'. It then
 * dispatches on the first field to helpers in staticApp, staticSystem and staticCash and sends
 * back one reply. After that single command the socket is shut down and Stop releases it, removes
 * this instance from ConnUser and aborts the worker thread. ConnUser must be assigned before Start
 * is called, because Stop removes this instance from it. Some commands build SQL text directly,
 * passing values through SqlText and names through SqlName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using System.IO;

namespace PelleTro
{
    class UserData
    {
        /// <summary>
        /// The accepted client socket, owned by this instance; Stop closes, disposes and clears it.
        /// </summary>
        private Socket send;
        /// <summary>
        /// Makes Stop run its cleanup once. GotoRunCommand calls Stop at its end and
        /// RunCommandAndStop calls it again afterwards, so the second call must return immediately.
        /// </summary>
        private bool disposed = false;
        /// <summary>
        /// True from construction until the command finishes or Stop runs; it is internal so other
        /// code can read the connection state.
        /// </summary>
        internal bool connOK = false;
        /// <summary>
        /// Set true once handling has ended, either at the end of GotoRunCommand or in Stop.
        /// </summary>
        internal bool exitOK = false;

        /// <summary>
        /// Copied from frmLive.Myd at construction and cleared in Stop; GotoRunCommand passes it
        /// the command name and unknown requests.
        /// </summary>
        private frmLive.OutMess Myd;

        /// <summary>
        /// Worker thread created by Start; Stop aborts it.
        /// </summary>
        private Thread thr;
        /// <summary>
        /// The collection that holds this instance; Stop removes this from it, so it must not be
        /// null by the time Stop runs.
        /// </summary>
        internal System.Collections.ArrayList ConnUser;//连接用户

        /// <summary>
        /// Takes ownership of an already accepted socket and marks the connection live; nothing is
        /// read until Start is called.
        /// </summary>
        public UserData(Socket socket)
        {
            send = socket;
            connOK = true;
            Myd = frmLive.Myd;
        }

        /// <summary>
        /// Runs the request on a new thread so the caller that accepted the socket is not blocked;
        /// each call creates another thread.
        /// </summary>
        internal void Start()
        {
            thr = new Thread(new ThreadStart(RunCommandAndStop));
            thr.Start();
        }

        //命令出错(字段不足, 数字不对, 对方已断开)时也要关闭连接, 不让线程的异常结束程序
        private void RunCommandAndStop()
        {
            try
            {
                GotoRunCommand();
            }
            catch { }
            // Reached after both normal and failed handling; on a normal end GotoRunCommand has
            // already called Stop, so disposed makes this call return at once.
            Stop();
        }
        /// <summary>
        /// Tears the connection down; the flags are set before any release so a reentrant call
        /// returns early.
        /// </summary>
        internal void Stop()
        {
            // Duplicate calls stop here, which keeps ConnUser.Remove and the socket release from
            // running twice.
            if (disposed == true) return;
            disposed = true;
            connOK = false;
            this.exitOK = true;
            try
            {
                // Close and Dispose are wrapped because the peer may already have dropped the
                // socket; an exception here must not skip the rest of the cleanup.
                send.Close();
                send.Dispose();
            }
            catch
            {

            }
            try
            {
                send = null;
            }
            catch { }
            Myd = null;
            // Drops this instance from the shared collection so it is no longer counted as a
            // connected user.
            ConnUser.Remove(this);
            thr.Abort();
            thr = null;
        }

        /// <summary>
        /// Reads one message, answers it and closes; each connection carries exactly one command.
        /// </summary>
        private void GotoRunCommand()
        {
            string redatas = "";
            MemoryStream ms = new MemoryStream();
            // Data is collected in 4096-byte chunks into ms until no more bytes are queued.
            byte[] buff = new byte[4096];
            SocketError errCode = SocketError.Success;
            try
            {
                // The overload with an out SocketError reports socket errors through errCode
                // instead of throwing; a return of 0 means nothing arrived or the peer closed.
                int bytes = send.Receive(buff, 0, buff.Length, System.Net.Sockets.SocketFlags.None, out errCode);
                while (bytes > 0)
                {
                    ms.Write(buff, 0, bytes);
                    // The message ends at the first moment no bytes are queued. For example, with
                    // 6000 bytes sent, the loop reads 4096 and then the remaining 1904 only if
                    // they are already in the receive queue; otherwise the message is cut at 4096.
                    if (send.Available > 0)
                        bytes = send.Receive(buff);
                    else
                        bytes = 0;
                }
            }
            catch
            {

            }
            // Five bytes or fewer count as no request. For example, "LG|a" (4 bytes) is dropped,
            // no reply is sent, and the code goes straight to shutdown.
            if (ms.Length > 5)
                redatas = System.Text.Encoding.Default.GetString(ms.ToArray());
            else
                redatas = "";
            ms.Close();
            ms.Dispose();
            #region 解析命令
            if (redatas != "")
            {
                // Fields are positional, with field 0 the command name; replies and most requests
                // end with '|', so the last element of the split is often empty.
                string[] revalues = redatas.Split('|');
                // Passes "T" plus the command name, with "C", to Myd before dispatch.
                Myd("T" + revalues[0], "C");
                string redata= "";
                if (revalues[0] == "CONN")
                {
                    // Answers a handshake with the title, version and setup state, each followed
                    // by '|'.
                    redata = "CONN|OK|" + staticApp.MyTitleName + "|" + staticApp.MyVER +"|"+staticSetup.SetupOK.ToString()+ "|";
                    send.Send(System.Text.Encoding.Default.GetBytes(redata));
                    
                }
                else if (revalues[0] == "LG")  //LG | uid | pass
                {
                    redata = "";
                    // Login writes its reply text into redata on both success and failure, and
                    // that text is sent unchanged. Only on success is field 4 read, so that path
                    // needs at least five fields.
                    if (staticApp.Login(revalues[1], revalues[2], out redata))
                    {
                        //检查是否存在前台映象 
                        if (revalues[4] == "New")
                        {
                            //如果为新登录则

                            if (staticCash.CashUserList.ContainsKey(revalues[1]))
                            {
                                ((CashUser)staticCash.CashUserList[revalues[1]]).SendMess("LogOut|" + revalues[1]);
                            }

                        }
 
                    }
                    // Sent whatever Login returned, including the failure text.
                    this.send.Send(System.Text.Encoding.Default.GetBytes(redata));
                    
                } 
                else if (revalues[0] == "GetUserListTables")
                {
                    // Replies with the tables for the user in field 1, echoing that user id after
                    // OK.
                    redata = staticApp.GetUserTables(revalues[1]);
                    redata = "GetUserListTables|OK|" + revalues[1] + "|" + redata; ;
                    send.Send(System.Text.Encoding.Default.GetBytes(redata));
                }
                else if (revalues[0] == "GetDirAndFileList")  // GetDirAndFileList | 用户ID | 群组ID | 路径 | 取文件模式 | 取文件大小
                {
                    // Field 2 is passed first, then field 3, then field 1. Field 5 is parsed with
                    // int.Parse before the file list is fetched, and GetFilesList also returns the
                    // total count through filesum.
                    string dirlist = staticApp.GetDirsList(revalues[2], revalues[3], revalues[1]);
                    int filesum = 0;
                        string filelist = staticApp.GetFilesList(revalues[2], revalues[3], revalues[1],int.Parse(revalues[5]), out filesum);
                        // Echoes the group, the path and field 5 so the client can match the
                        // reply, and ends with the file count from filesum.
                        redata = "GetDirAndFileList|OK|" + revalues[2] + "|" + revalues[3] + "|" + dirlist + "|" + filelist + "|" + revalues[5] + "|" + filesum.ToString() + "|";
                    send.Send(System.Text.Encoding.Default.GetBytes(redata));
                }
                else if (revalues[0] == "MD5")
                {

                    // The MD5 reply is the raw result with no command prefix.
                    redata = staticSystem.GetFileMD5FromFileID(revalues[1]);
                    send.Send(System.Text.Encoding.Default.GetBytes(redata));
                }
                else if (revalues[0] == "CreateFilesToServer")
                {
                    redata = "";
                    // The reply header is CreateFilesFromClient, not the request name, so the
                    // client must match on that prefix.
                    if (staticSystem.CreateFileFromClient(revalues[2], revalues[3], revalues[4], revalues[5], revalues[1]))
                        redata = "CreateFilesFromClient|OK|";
                    else
                        redata = "CreateFilesFromClient|NO|记录文件信息到数据库的时候出错!" + staticApp.Conn.LastErrorString + "|";
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);

                }
                else if (revalues[0] == "CreateDir")
                {
                    //CreateDir | uid | dirinformation
                    string[] cdirs = revalues[2].Split('`');
                    string mms = "";
                    // The directory information needs at least five '`'-separated parts; with
                    // fewer, CreateDirFromClient is not called and a NO reply is sent.
                    if (cdirs.Length < 5)
                        mms = "CreateDir|NO|文件夹信息不全!|";
                    else
                    {
                        if (staticSystem.CreateDirFromClient(revalues[1], cdirs))
                        {
                            mms = "CreateDir|OK|文件夹新建成功!|";
                        }
                        else
                            mms = "CreateDir|NO|" + staticApp.Conn.LastErrorString + "|";
                    }
                    send.Send(System.Text.Encoding.Default.GetBytes(mms), SocketFlags.None);
                }
                else if (revalues[0] == "ReNameDir")
                {
                    redata = "";
                    // Renaming is refused when the directory field contains "File" or "My"
                    // anywhere, as a case-sensitive substring. For example, "MyDocs" and
                    // "Profile2" are both refused.
                    if (revalues[2].IndexOf("File") < 0 && revalues[2].IndexOf("My") < 0)//改系统文件夹无法更名
                    {
                        if (staticSystem.ReNameClientDir(revalues[1],revalues[2], revalues[3]))
                        {
                            redata = "ReNameDir|OK|";
                        }
                        else redata = "ReNameDir|NO|" + staticApp.Conn.LastErrorString + "|";
                    }
                    else
                    {
                        redata = "ReNameDir|NO|系统目录无法更名!|";
                    }
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else if (revalues[0] == "DeleteDir")
                {
                    redata = "";
                    // Deletion uses the same substring rule as ReNameDir, so any field containing
                    // "File" or "My" is refused.
                    if (revalues[2].IndexOf("File") < 0 && revalues[2].IndexOf("My") < 0)//系统文件夹无法删除
                    {
                        if (staticSystem.DeleteClientDir(revalues[1], revalues[2]))
                        {
                            redata = "DeleteDir|OK|";
                        }
                        else redata = "DeleteDir|NO|" + staticApp.Conn.LastErrorString + "|";
                    }
                    else
                    {
                        redata = "DeleteDir|NO|系统目录无法删除!|";
                    }
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else if (revalues[0] == "DeleteFile")
                {
                    redata = "";
                    // Failure text here comes from staticSystem.lasterror, not from the connection
                    // error string.
                    if (staticSystem.DeleteClientFile(revalues[1], revalues[2]))
                    {
                        redata = "DeleteFile|OK|";
                    }
                    else redata = "DeleteFile|NO|" + staticSystem.lasterror + "|";
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else if (revalues[0] == "GetNotPisUsers")
                {
                    string userdata = staticSystem.GetNotPiUsers(revalues[1]);
                    redata = "GetNotPisUsers|OK|" + userdata + "|";
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else if (revalues[0] == "AddFileReadSum")
                {
                    // The reply is the prefix followed by whatever AddFileReadSum returns.
                    redata = "AddFileReadSum|";
                    redata += staticSystem.AddFileReadSum(revalues[1], revalues[2]);
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else if (revalues[0] == "GetBackFileFromServer")
                {
                    string filedata;
                    redata = "";
                    // filedata holds the payload on success and the error text on failure, and it
                    // goes into the same reply slot in both cases.
                    if (staticSystem.GetBackFile(revalues[1], revalues[2], out filedata))
                        redata = "GetBackFile|OK|" + filedata + "|";
                    else redata = "GetBackFile|NO|" + filedata + "|";
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);

                }
                else if (revalues[0] == "SetFileInDang") //UserID | FilePath | HoldTime
                {
                    string filedata;
                    redata = "";
                    // As with GetBackFileFromServer, the same out value carries either the result
                    // or the error message.
                    if (staticSystem.SetFileInDang(revalues[1], revalues[2], revalues[3], out filedata))
                        redata = "SetFileInDang|OK|" + filedata + "|";
                    else redata = "SetFileInDang|NO|" + filedata + "|";
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);

                }
                else if (revalues[0] == "LogOut")
                {
                    // Logs the user out, then closes that user's CashUser entry if there is one.
                    staticApp.LogOut(revalues[1]);
                    //向该用户其他登录发送下线信息
                    redata = "LogOut|OK|";
                    if (staticCash.CashUserList.ContainsKey(revalues[1]))
                    {
                        ((CashUser)staticCash.CashUserList[revalues[1]]).Close();
                    }
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);

                }
                else if (revalues[0] == "GetUserNotData")  //UserDataGet | 用户ID | 取得行数
                {
                    redata = "";
                    string strinfo = "GetUserNotData|";
                    // The OK reply echoes the user id; the NO reply has no trailing '|'.
                    if (staticSystem.GetUserNotData(revalues[1], revalues[2], out redata))
                        strinfo += "OK|" + revalues[1] + "|" + redata+"|";
                    else
                        strinfo += "NO|" +  staticSystem.lasterror;

                    send.Send(System.Text.Encoding.Default.GetBytes(strinfo), SocketFlags.None);
                }
                else if (revalues[0] == "CutDir")
                {
                    redata = "CutDir|NO";
                    // CutClientDir receives the whole field array and picks its own arguments from
                    // it.
                    if (staticApp.CutClientDir(revalues))
                    {
                        redata = "CutDir|OK";
                    }
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else if (revalues[0] == "CutFile")
                {
                    redata = "CutFile|NO";
                    // Like CutDir, the whole field array goes to CutClientFile and the reply is
                    // only OK or NO.
                    if (staticApp.CutClientFile(revalues))
                    {
                        redata = "CutFile|OK";
                    }
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else if (revalues[0] == "GetUserListWithTj")   //GetUserListWithTj | uid | 条件
                {
                    redata = "";
                    string reok = "Error|";
                    // Only field 2, the condition, is used. The success reply header is
                    // GetUserList, and a failure reply starts with "Error|".
                    if (this.GetUserListWithTj(revalues[2], out redata))
                    {
                        reok = "GetUserList|OK|" + redata + "|";
                    }
                    else
                        reok += staticApp.Conn.LastErrorString;
                    send.Send(System.Text.Encoding.Default.GetBytes(reok), SocketFlags.None);
                }
                else if (revalues[0] == "AddUserInTables") // AddUserInTables | uid 转移者 | 表ID | 表名 | 操作状态 | 用户列表 
                {

                    // When field 4 is "New", a UserTablesLib row is inserted first and its result
                    // is not checked; the users are then added either way.
                    if (revalues[4] == "New")
                        staticApp.Conn.Run("insert into UserTablesLib (tid,tname,uid) values ('"
                            + SqlText(revalues[2]) + "','" + SqlText(revalues[3]) + "','" + SqlText(revalues[1]) + "')");
                        
                    redata = "";
                    // The success reply is plain text with no command prefix.
                    if (this.AddUserTableUsers(revalues[1],revalues[2],revalues[3],revalues[5]))
                    {
                        redata = "添加用户成功!";
                    }
                    else redata = "Error|" + staticApp.Conn.LastErrorString;
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else if (revalues[0] == "ClearTalkFileAll")  //ClearTalkFileAll | UID
                {
                    // The user id must pass IsFileName before it is appended to the talk-file
                    // directory; otherwise a fixed message is returned.
                    redata = staticSystem.IsFileName(revalues[1]) ? staticSystem.DeleteFileFromDir(staticApp.GetTalkFileDir() + revalues[1]) : "文件名不正确!";
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else if (revalues[0] == "GetTalkFileMd5") //GetTalkFileMd5 | talkid
                {
                    string md5 = this.GetTalkFileMd5(revalues[1]);
                    redata = "";
                    // An empty string from GetTalkFileMd5 means the file was missing or hashing
                    // produced nothing.
                    if (md5.Length > 0)
                        redata = "GetTalkFileMd5|OK|" + md5 + "|";
                    else redata = "GetTalkFileMd5|NO|没有文件或者取得Md5失败!";
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else if (revalues[0] == "DeleteTalkFile")   //DeleteTalkFile | UserID | FileLongPath
                {
                    redata = "";
                    if (staticSystem.DeleteTalkFile(revalues[1], revalues[2]))
                        redata = "DeleteTalkFile|OK|";
                    else
                        redata = "DeleteTalkFile|NO|" + staticSystem.lasterror + "|";
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else if (revalues[0] == "CreateTalk") //CreateTalk | 讨论ID | 讨论名 | 接收用户列表
                {
                    // The reply is OK no matter what CreateTalk does.
                    staticCash.CreateTalk(revalues[1], revalues[2], revalues[3]);
                    redata = "CreateTalk|OK|邀请信息已发出!";
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else if (revalues[0] == "SendEmail") //SendEmail | 用户ID | 邮件列表 | 发送邮件
                {
                    redata = "";
                    string fuid = revalues[1];
                    string tuids = revalues[2];
                    // Recipients are split on the literal separator "<.L.>", keeping empty
                    // entries.
                    string[] putuids = tuids.Split(new string[] { "<.L.>" }, StringSplitOptions.None);
                    if (staticSystem.SendEmail(fuid, putuids, revalues[3]))
                    {
                        redata = "SendEmail|OK|邮件列表发布成功!";
                        
                    }
                    else redata = "SendEmail|NO|" + staticSystem.lasterror + "|";
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else if (revalues[0] == "GetMailList")  //GetMailList | UID | 收件还是发件 0 || 1
                {
                    string mdata = "";
                    redata = "";
                    // Field 3 is parsed with int.Parse and passed as the last argument.
                    if (staticSystem.GetMailList(revalues[1], revalues[2], out mdata, int .Parse (revalues[3])))
                    {
                        redata = "GetMailList|OK|" + revalues[1] + "|" + mdata + "|";
                        
                    }
                    else redata = "GetMailList|NO|" + staticSystem.lasterror + "|";
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else if (revalues[0] == "UpdateEMailState")  //EmailState | 用户ID | emid
                {
                    redata = "";
                    string uid = revalues[1];
                    string[] putuids = {revalues[2]};
                    // Calls SendEmail with field 2 as both the sender and the only recipient, and
                    // with "TEMPSEND" as the body.
                    if (staticSystem.SendEmail(revalues[2], putuids, "TEMPSEND"))
                    {
                        redata = "UpdateEMailState|OK|";
                    }
                    else redata = "UpdateEMailState|NO|" + staticApp.Conn.LastErrorString + "|";
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else if (revalues[0] == "SetEMailState") //SetEMailState | 用户ID | eid | 下行还是上行 | 状态
                {
                    redata = "";
                    // Moves the row between tables named from fields 4 and 3 after SqlName
                    // filtering. For example, a field of "ss!" gives EmailssLib. The insert runs
                    // first and the delete only if it succeeds, so a failed insert leaves the
                    // source row, while a failed delete leaves the row in both tables.
                    if (staticApp.Conn.Run("insert into Email" + SqlName(revalues[4]) + "Lib (elid,eid,uid,eDate) values ('el" + Guid.NewGuid().ToString()
                        + "','" + SqlText(revalues[2]) + "','" + SqlText(revalues[1]) + "','" + System.DateTime.Now.ToString() + "')"))
                    {
                        if (staticApp.Conn.Run("delete from Email" + SqlName(revalues[3]) + "Lib where eid='" + SqlText(revalues[2]) + "' and uid='" + SqlText(revalues[1]) + "'"))
                        {
                            redata = "SetEMailState|OK|" + revalues[2] + "|";
                        }
                        else redata = "SetEMailState|NO|" + staticApp.Conn.LastErrorString + "|";
                    }
                    else redata = "SetEMailState|NO|" + staticApp.Conn.LastErrorString + "|";
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else if (revalues[0] == "DeleteEMail")  //DeleteEmail | UID | eid | rr or ss
                {
                    redata = "";
                    if (staticSystem.DeleteEmail(revalues[1], revalues[2], revalues[3]))
                        redata = "DeleteEMail|OK|";
                    else
                        redata = "DeleteEMail|NO|" + staticSystem.lasterror + "|";
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else if (revalues[0] == "GetFileReadUserList") //GetFileReadUserList | 用户ID | 文件ID
                {
                    string userlist = staticApp.GetFileReadUserList(revalues[1], revalues[2]);
                    redata = "GetFileReadUserList|" + userlist + "|";
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else if (revalues[0] == "ReadGongGao") //加入公告已读记录
                {
                    redata = "";
                    if (staticSystem.SaveGongGaoRead(revalues[1],revalues[2]))
                    {
                        redata = "ReadGongGao|OK|完成登记|";
                    }
                    else redata = "ReadGongGao|NO|" + staticSystem.lasterror + "|";
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else if (revalues[0] == "ChangePW") //修改密码
                {
                    redata = "";
                    if (staticSystem.ChangePassword(revalues[1], revalues[2], revalues[3]))
                        redata = "ChangePW|OK|";
                    else
                        redata = "ChangePW|NO|" + staticSystem.lasterror + "|";
                    send.Send(System.Text.Encoding.Default.GetBytes(redata), SocketFlags.None);
                }
                else
                {
                    // Unknown commands are passed to Myd and get a generic error reply.
                    Myd("\r\n无法别的命令:" + redatas + "\r\n", "C");
                    send.Send(System.Text.Encoding.Default.GetBytes("Error|NO|服务器不接受此命令!"), SocketFlags.None);
                }
            }
            #endregion

            // Closes both directions after the single reply. Stop then runs here, so the later
            // call in RunCommandAndStop returns early.
            send.Shutdown(SocketShutdown.Both);
            connOK = false;
            this.exitOK = true;
            Stop();
        }


        /// <summary>
        /// Builds the path as the talk directory, then talkid, then talkid plus ".TLK". For
        /// example, "T1" gives dir + "T1\T1.TLK". It returns an empty string when that file does
        /// not exist.
        /// </summary>
        private string GetTalkFileMd5(string talkid)
        {
            string redata = "";
            string talkfile = staticApp.GetTalkFileDir() + talkid + "\\" + talkid + ".TLK";
            if (System.IO.File.Exists(talkfile))
            {
                redata = staticSystem.GetFileMd5(talkfile);
            }
            return redata;
        }

        /// <summary>
        /// userlist is comma-separated "uid`name" pairs, and entries that do not split into exactly
        /// two parts are skipped. For example, "a`Ann,b,c`Cy" inserts two rows. The &amp; keeps
        /// running every insert after a failure, so the result is true only if all inserts succeed,
        /// and true for an empty list.
        /// </summary>
        private bool AddUserTableUsers(string uid, string tid, string tname, string userlist)
        {
            string[] uids = userlist.Split(',');
             bool reok=true;
            for (int i = 0; i < uids.Length; i++)
            {
                string ttx = uids[i];
                string[] uodata = ttx.Split('`');
                if (uodata.Length == 2)
                {
                    reok = reok & staticApp.Conn.Run("insert into TableUsersLib(ulid,tid,tname,uid,tuid,tuname) values ('U" + Guid.NewGuid().ToString()
                        + "','" + SqlText(tid) + "','" + SqlText(tname) +
                         "','" + SqlText(uid) + "','" + SqlText(uodata[0]) + "','" + SqlText(uodata[1]) + "')");
                }
            }
            return reok;
        }


        private bool GetUserListWithTj(string tj,out string rez)
        {
            //条件: 字段=值, 值作为参数
            string[] kv = tj.Split(new char[] { '=' }, 2);
            System.Data.DataTable dt = staticApp.Conn.Rt("select rtrim(uid)+'`'+rtrim(uname)+'`'+rtrim(linestate) as ttx from userlib where " + SqlName(kv[0]) + "=@p0 order by lastlogin desc", kv.Length > 1 ? kv[1] : "");
            // Each row becomes "uid`uname`linestate", trimmed; a null table gives a null array.
            string[] redata = dt == null ? null : dt.Rows.Cast<System.Data.DataRow>().Select(r => r["ttx"].ToString().Trim()).ToArray();
            // No table or zero rows both count as failure, and rez then carries the connection's
            // last error text.
            if (redata != null && redata.Length > 0)
            {
                rez = string.Join(",", redata);
                return true;
            }
            else
            {
                rez = staticApp.Conn.LastErrorString;
                return false;
            }
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal. For example,
        /// O'Neil becomes O''Neil, and null becomes "".
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Keeps only ASCII letters, digits and underscore. For example, "user name" becomes
        /// "username", and null becomes "".
        /// </summary>
        private static string SqlName(string value)
        {
            return value == null ? "" : System.Text.RegularExpressions.Regex.Replace(value, "[^A-Za-z0-9_]", "");
        }
    }
}
