using System;
using System.Collections;
using System.Data;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PelleTro
{
    //消息端口的侦听
    internal class CashListen
    {
        internal string IP = "127.0.0.1";
        internal int Port = 3003;
        internal Hashtable CashUserList;
        private Socket lis;
        private Thread thr;
        private bool listenOK = false;

        internal bool StartListen()
        {
            try
            {
                lis = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                lis.Bind(new IPEndPoint(IPAddress.Parse(IP), Port));
                lis.Listen(50);
                listenOK = true;
                thr = new Thread(new ThreadStart(Listening));
                thr.Start();
                frmLive.Myd("消息服务器:正在侦听中...", "M");
                return true;
            }
            catch (Exception e)
            {
                frmLive.Myd("Message终止:" + e.Message, "M");
                return false;
            }
        }

        private void Listening()
        {
            while (listenOK)
            {
                try
                {
                    CashUser user = new CashUser(lis.Accept());
                    user.CashUserList = CashUserList;
                    user.Start();
                }
                catch
                {
                    // Any failure of Accept ends the loop, including the one caused by Close()
                    // closing lis.
                    listenOK = false;
                }
            }
        }

        internal void Close()
        {
            listenOK = false;
            try
            {
                lis.Close();
            }
            catch { }
        }
    }

    //消息端口的一个用户: HelloZalletraCashServer|guid|uid|name|ON|  ExitCash|uid|name|  GongGao|uid  Message|from|to|text|
    internal class CashUser
    {
        private Socket sock;
        private Thread thr;
        private string uid = "";
        internal Hashtable CashUserList;

        internal CashUser(Socket socket)
        {
            sock = socket;
        }

        internal void Start()
        {
            thr = new Thread(new ThreadStart(Running));
            thr.Start();
        }

        private void Running()
        {
            byte[] buf = new byte[4096];
            try
            {
                int len = sock.Receive(buf);
                while (len > 0)
                {
                    string[] ss = Encoding.Default.GetString(buf, 0, len).Split('|');
                    int i = 0;
                    while (i < ss.Length)
                        i += RunCommand(ss, i);
                    len = sock.Receive(buf);
                }
            }
            catch { }
            Close();
        }

        //执行从 i 开始的一条命令, 返回它占用的段数
        private int RunCommand(string[] ss, int i)
        {
            string cmd = ss[i];
            // Each command takes a fixed number of fields, and the length test keeps every ss[i+k]
            // in range. HelloZalletraCashServer|guid|uid|name|ON uses 5 fields, so it needs i+4 <
            // ss.Length. If a command has too few fields it falls through to return 1, which skips
            // only the command word.
            if (cmd == "HelloZalletraCashServer" && i + 4 < ss.Length)
            {
                uid = ss[i + 2];
                // If the uid is already listed, the newer connection overwrites the older one.
                lock (CashUserList) CashUserList[uid] = this;
                frmLive.Myd("用户上线:" + uid + " " + ss[i + 3], "M");
                return 5;
            }
            if (cmd == "ExitCash" && i + 2 < ss.Length)
            {
                Close();
                return 3;
            }
            if (cmd == "GongGao" && i + 1 < ss.Length)
            {
                SendGongGao(ss[i + 1]);
                return 2;
            }
            if (cmd == "Message" && i + 3 < ss.Length)
            {
                // The recipient is looked up by the "to" field. If no one is listed under that
                // uid, the message is dropped and nothing is sent back.
                CashUser to = CashUserList[ss[i + 2]] as CashUser;
                if (to != null) to.SendMess("Message|" + ss[i + 1] + "|" + ss[i + 2] + "|" + ss[i + 3] + "|");
                return 4;
            }
            // Any other field moves on by one, including the empty field after a closing '|'. This
            // keeps the loop in Running moving, since every call returns at least 1.
            return 1;
        }

        //GongGao|uid|id,id|text<G>text|count|
        private void SendGongGao(string id)
        {
            DataTable dt = staticApp.Conn.Rt("select g.gid,rtrim(g.gtitle)+'<.L.>'+rtrim(cast(g.gtext as nvarchar(max))) as gg from GongGaoLib g join GongGaoNoReadLib n on n.gid=g.gid where n.uid=@p0 order by g.gdate", id);
            if (dt == null || dt.Rows.Count == 0) return;
            string[] ids = new string[dt.Rows.Count];
            string[] texts = new string[dt.Rows.Count];
            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = dt.Rows[i]["gid"].ToString().Trim();
                texts[i] = dt.Rows[i]["gg"].ToString();
            }
            // With two unread rows, gid 3 and 7, this sends "GongGao|id|3,7|t1<G>t2|2|".
            SendMess("GongGao|" + id + "|" + string.Join(",", ids) + "|" + string.Join("<G>", texts) + "|" + ids.Length + "|");
        }

        internal void SendMess(string mess)
        {
            try
            {
                // Several threads can send here, for example while relaying other users' messages.
                // The lock on this keeps each send whole.
                lock (this) sock.Send(Encoding.Default.GetBytes(mess));
            }
            catch { }
        }

        internal void Close()
        {
            lock (CashUserList)
            {
                // The entry is removed only if it still points to this connection. A later login
                // under the same uid has replaced it, and that newer connection must stay listed.
                if (CashUserList[uid] == this) CashUserList.Remove(uid);
            }
            try
            {
                sock.Close();
            }
            catch { }
        }
    }
}
