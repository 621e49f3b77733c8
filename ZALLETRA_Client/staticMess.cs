/*
 * Runs a second TCP connection to staticNet.ServerIP on ServerMessPort. CashStart connects, starts
 * a background reader thread and sends a hello line carrying a fresh "C"+GUID id; SendData writes
 * pipe-delimited commands, and CashClose sends an exit line and tears everything down. The reader
 * decodes each burst of received bytes with Encoding.Default and hands the string to
 * JieXiServerMessage on its own STA thread. That handler forces a logout, prompts for a CreateTalk
 * invitation, stores GongGao data in staticGG, forwards the text to a form registered in
 * CashUserFormList, or queues it in MessageUserList. TreeView helpers gather user selections, and
 * a link handler saves and opens files.
 */
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.Threading;
using System.Net;
using System.Net.Sockets;



namespace ZALLETRA_Client
{
    internal static class staticMess
    {

        /// <summary>
        /// cashconn, working and isclosed are shared by UI code, the reader thread and the handler
        /// threads; working gates both the reader loop and SendData.
        /// </summary>
        private static Socket cashconn;
        private static bool working = false;
        private static bool isclosed = false;
        private static string MyCashGuid;
        /// <summary>
        /// MessageUserList maps field 1 of a command to an ArrayList of the raw command strings
        /// that no open form has taken yet.
        /// </summary>
        internal static Hashtable MessageUserList = new Hashtable();
        /// <summary>
        /// CashUserFormList maps the same key, or a talk key, to an open form that receives
        /// commands directly.
        /// </summary>
        internal static Hashtable CashUserFormList = new Hashtable();
        private static string lasterrorstring;
        private static Thread cashthr;

        #region 对话界面窗口处理函数

        /// <summary>
        /// Only top-level nodes tagged "Tables" are scanned, and only their checked children tagged
        /// "Users" are collected as trimmed Name→Text. Every node needs a Tag, and the same Name
        /// under two groups makes Add throw.
        /// </summary>
        internal static Hashtable GetUserListFromTvUsersChecked(TreeView tvUserList)
        {
            Hashtable allUserHashtable = new Hashtable();
            for (int i = 0; i < tvUserList.Nodes.Count; i++)
            {
                TreeNode nod;
                nod = tvUserList.Nodes[i];
                if (nod.Tag.ToString() == "Tables")
                {
                    for (int j = 0; j < nod.Nodes.Count; j++)
                    {
                        if (nod.Nodes[j].Tag.ToString() == "Users" && nod.Nodes[j].Checked)
                            allUserHashtable.Add(nod.Nodes[j].Name.Trim(), nod.Nodes[j].Text.Trim());

                    }
                }

            }
            return allUserHashtable;

        }
        /// <summary>
        /// Takes every child of a checked "Tables" node whatever its own check state or Tag is. The
        /// indexer means a Name under two groups keeps the last Text instead of throwing.
        /// </summary>
        internal static Hashtable GetUserListFromTvTablesChecked(TreeView tvUserList)
        {
            Hashtable allUserHashtable = new Hashtable();
            for (int i = 0; i < tvUserList.Nodes.Count; i++)
            {
                TreeNode nod;
                nod = tvUserList.Nodes[i];
                if (nod.Tag.ToString() == "Tables" && nod.Checked)
                {
                    for (int j = 0; j < nod.Nodes.Count; j++)
                    {
                        allUserHashtable[nod.Nodes[j].Name.Trim()] = nod.Nodes[j].Text.Trim();

                    }
                }

            }
            return allUserHashtable;

        }
        internal static Hashtable GetUserListFromTvTable(TreeNode nod)
        {
            Hashtable allUserHashtable = new Hashtable();
            // A node not tagged "Tables" yields an empty table.
            if (nod.Tag.ToString() == "Tables")
            {
                for (int j = 0; j < nod.Nodes.Count; j++)
                {
                    allUserHashtable.Add(nod.Nodes[j].Name.Trim(), nod.Nodes[j].Text.Trim());
                }
            }
            return allUserHashtable;

        }
        #endregion

        #region 消息处理部分
        internal static DialogResult MessageBox(string TalkDemo, string title)
        {
            frmMessageBox mb = new frmMessageBox(TalkDemo, title, 10);
            mb.TopMost = true;
            mb.ShowDialog();
            // The result is read from the form's Tag, so frmMessageBox must set a DialogResult
            // there before it closes, or this cast fails.
            return (DialogResult)mb.Tag;
        }
        internal static void RunningCmdFromLinkLabel(string cmd, string talkID)
        {
            string[] cmdlist = cmd.Split('|');
            // Expects "SendFileMess|…|flag|id|name": field 2 equal to "1" becomes the bool, field
            // 3 the id, field 4 the suggested file name. Fewer than five fields, another command,
            // or a cancelled dialog ends it silently.
            if (cmdlist.Length < 5 || cmdlist[0] != "SendFileMess") return;
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.FileName = cmdlist[4];
            if (fileDialog.ShowDialog() != DialogResult.OK) return;
            string filepath = fileDialog.FileName;

            if (staticNet.GetTalkFileFromServer(talkID, cmdlist[3], filepath, cmdlist[2] == "1"))
            {

                if (System.Windows.Forms.MessageBox.Show("文件:" + cmdlist[4] + "下载完成，是否立即打开？", "文件接受", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
                {
                    bool isPublic = false;
                    // The extension is the text after the last dot ("C:\a\report.PDF" gives "PDF",
                    // lowercased for the lookup); a path without a dot yields the whole path.
                    string extend = filepath.Substring(filepath.LastIndexOf('.') + 1);
                    string openexe = "";
                    isPublic = Array.IndexOf("exe,bat,com,doc,xls,ppt,docx,xlsx,pdf,rar,txt,jpg,html,htm".Split(','), extend.ToLower()) >= 0;

                    if (!isPublic)
                    {
                        // Types not in the list need a program from staticApp; an empty answer
                        // stops without opening the file or showing a message.
                        openexe = staticApp.GetOpenExeForFileType(extend);
                        if (openexe == "") return;
                    }
                    if (staticFile.OpenUsersFile(filepath, isPublic, openexe)) { return; }
                    System.Windows.Forms.MessageBox.Show("文件打开失败!\n\n文件[ " + cmdlist[4] + " ]放在[ " + filepath + " ]", "文件接受");
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("文件[ " + cmdlist[4] + " ]放在[ " + filepath + " ]", "文件接受");
                }
            }
            else
                System.Windows.Forms.MessageBox.Show(staticNet.LastErrorString, "出错!");
        }

        internal static string LastErrorString
        {
            get { return staticMess.lasterrorstring; }
        }
        #endregion

        #region 联络办公通信处理方法

        public static bool CashClose()
        {
            // Repeated calls return at once. When the reader itself calls this after the link
            // drops, working is already false, so SendData does not send the exit line.
            if (isclosed) return isclosed;
            SendData("ExitCash|" + staticUser.UserID + "|" + staticUser.UserName + "|");
            isclosed = true;
            // The reader calls this at its end, so the thread check keeps it from aborting itself.
            if (cashthr != null && cashthr.IsAlive && cashthr != Thread.CurrentThread) cashthr.Abort();
            cashconn.Close();
            cashconn.Dispose();
            return isclosed;
        }
        public static bool CashStart()
        {
            // Any earlier socket is closed and its errors ignored before a new one is made.
            if (cashconn != null)
            {
                try
                {
                    cashconn.Close();
                    cashconn.Dispose();
                }
                catch { }
            }
            cashconn = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            try
            {
                cashconn.Connect(new IPEndPoint(IPAddress.Parse(staticNet.ServerIP), staticNet.ServerMessPort));
                // working must be true before the thread starts, or the reader loop exits at once,
                // and before SendData, which refuses otherwise.
                working = true;
                isclosed = false;
                // Each start gets a new id, sent in the hello line.
                MyCashGuid = "C" + Guid.NewGuid().ToString();
                cashthr = new Thread(new ThreadStart(GetServerMessage));

                cashthr.Start();
                SendData("HelloZalletraCashServer|" + MyCashGuid + "|" + staticUser.UserID + "|" + staticUser.UserName + "|ON|");
                return true;
            }
            catch (Exception ex)
            {
                // On connect failure the message is kept for LastErrorString and isclosed is left
                // unchanged.
                lasterrorstring = ex.Message;
                working = false;

                return false;
            }
        }
        private static void GetServerMessage()
        {

            string cmd = "";
            byte[] buf = new byte[4096];
            int reclen = 0;
            while (working)
            {
                try
                {
                    // Receive blocks; an exception or a zero-byte read (peer closed) ends the loop
                    // and leads to CashClose.
                    reclen = cashconn.Receive(buf, SocketFlags.None);
                }
                catch
                {
                    working = false;

                    break;
                }
                if (reclen > 0)
                {
                    MemoryStream stm = new MemoryStream();

                    // Bytes already Available are appended to the same stream, so a message ends
                    // wherever arrival paused; no length or delimiter framing is applied.
                    while (reclen > 0)
                    {
                        stm.Write(buf, 0, reclen);
                        if (cashconn.Available > 0)
                            reclen = cashconn.Receive(buf, SocketFlags.None);
                        else
                        { break; }
                    }
                    if (stm.Length > 0)
                    {

                        cmd = Encoding.Default.GetString(stm.ToArray());


                    }
                    stm.Close();
                    stm.Dispose();
                }
                else
                {
                    working = false;

                    break;
                }
                if (cmd != "")
                {

                    // Each message gets its own STA thread, so WinForms dialogs it opens do not
                    // stall the reader.
                    Thread handmess = new Thread(new ParameterizedThreadStart(JieXiServerMessage));
                    handmess.SetApartmentState(ApartmentState.STA);
                    handmess.Start(cmd);
                }
                cmd = "";
                reclen = 0;
                buf = new byte[4096];
            }
            CashClose();
        }
        private static void JieXiServerMessage(object cmd)
        {
            string[] cmdlist = ((string)cmd).Split('|');
            // With fewer than four fields, only "LogOut" naming the current user does anything: it
            // warns, stops the reader, clears LoginOK and exits the application.
            if (cmdlist.Length < 4)
            {
                if (cmdlist[0] == "LogOut" && cmdlist[1] == staticUser.UserID)
                {
                    System.Windows.Forms.MessageBox.Show("你的用户编号在其他地方登录，你被迫下线并退出!", "重复登录", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    working = false;
                    staticUser.LoginOK = false;

                    Application.Exit();

                }
                return;
            }
            if (cmdlist[0] == "CreateTalk")
            {
                // The invitation data is split on '`': indexes 1, 3 and 4 fill the prompt, and
                // index 0 is the addressee of a refusal.
                string[] talkdata = cmdlist[3].Split('`');
                if (MessageBox("[ " + talkdata[1] + " ]要请您参加他（她）主持的会议[ " + talkdata[3] + " ]！\n   会议内容:" + talkdata[4], "会议邀请")
                    == DialogResult.Yes)
                {
                    ShowTalkForm(talkdata);
                }
                else
                {
                    // String.Concat of these pieces gives
                    // "Message|<UserID>|<talkdata[0]>|<text>|".
                    cmdlist = new string[] { "Message|", staticUser.UserID, "|", talkdata[0], "|[系统信息]对不起，无法接受邀请（原因：正在参加主持或者参加会议）|" };
                    if (!SendData(String.Concat(cmdlist))) MessageBox(staticMess.lasterrorstring, "错误");

                }

            }
            else
            {
                if (cmdlist[0] == "GongGao")
                {
                    // Field 4 must parse as an int, or int.Parse throws on this handler thread.
                    if (cmdlist[1].Trim() == staticUser.UserID)
                        staticGG.GetGG(cmdlist[2], cmdlist[3], int.Parse(cmdlist[4]));
                }


                else
                {

                    // Other commands are routed by field 1: an open form gets the raw string via
                    // RunCommand; otherwise the string is queued and a sound plays.
                    if (CashUserFormList.ContainsKey(cmdlist[1]))
                    {
                        frmCashToUser userform;
                        userform = CashUserFormList[cmdlist[1]] as frmCashToUser;
                        userform.RunCommand(cmd as string);
                    }
                    else
                    {
                        // Without braces the lock covers only the if/else, so the sound plays
                        // outside it.
                        lock (MessageUserList)
                        if (MessageUserList.ContainsKey(cmdlist[1]))
                        {
                            ArrayList messlist = (ArrayList)MessageUserList[cmdlist[1]];
                            messlist.Add((cmd as string));

                        }
                        else
                        {
                            ArrayList messlist = new ArrayList();
                            messlist.Add((cmd as string));
                            MessageUserList.Add(cmdlist[1], messlist);

                        }
                        staticApi.PlaySound("CashWindowsSound");
                    }
                }
            }
        }

        private static void ShowTalkForm(string[] talkdata)
        {
            frmTalking talkform = null;
            // An existing form with the same talkdata[2] key is reused; a new one is registered
            // before it is shown, and talkdata[6] must parse as an int.
            if (!CashUserFormList.ContainsKey(talkdata[2]))
            {

                talkform = new frmTalking(talkdata[2], talkdata[5], int.Parse(talkdata[6]),
                     talkdata[0], talkdata[1], talkdata[3], talkdata[4]);
                talkform.TalkSocketData = talkdata;
                CashUserFormList.Add(talkdata[2], talkform);

            }
            else
                talkform = CashUserFormList[talkdata[2]] as frmTalking;
            // ShowDialog blocks this handler thread until the talk form closes.
            if (talkform != null) talkform.ShowDialog();

        }



        /// <summary>
        /// True while the reader loop runs, so it turns false after a receive error, a closed peer
        /// or a forced logout.
        /// </summary>
        public static bool MessConning
        {
            get
            {
                return working;
            }
        }
        internal static bool SendData(string cmd)
        {
            // Without a socket or an active reader, nothing is sent and a fixed error text is
            // stored.
            if (cashconn != null && working)
            {
                byte[] sendbyte = Encoding.Default.GetBytes(cmd);
                try
                {
                    // A zero-length send goes out before the payload; no framing is added, so
                    // commands carry their own trailing '|'.
                    cashconn.Send(new byte[0]);
                    cashconn.Send(sendbyte);
                    return true;
                }
                catch (Exception ex)
                {
                    lasterrorstring = ex.Message;
                    return false;
                }
            }
            else
            {
                lasterrorstring = "连接状态异常！";
                return false;
            }

        }
        #endregion 
    }


}
