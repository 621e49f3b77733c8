using System;
using System.Text;
using System.Net.Sockets;
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography;

namespace ZALLETRA_Client
{
    static class staticFile
    {
        static string lasterror;
        internal static string LastErrorString
        {
            get { return lasterror; }
        }
        internal static void SaveAutoLoginData(string id, string pw, int sa, int au)
        {
            string aa, bb;
            //密码以当前用户的 DPAPI 加密保存
            if (pw != "") pw = Convert.ToBase64String(ProtectedData.Protect(Encoding.UTF8.GetBytes(pw), null, DataProtectionScope.CurrentUser));
            aa = id + "|" + pw + "|" + sa + "|" + au;
            bb = staticApp.AppPath + "SAD.bin";
            SaveTextFile(bb, aa);
        }

        internal static bool SaveTextFile(string pa, string dd)
        {
            try
            {
                FileStream fs = new FileStream(pa, FileMode.Create);
                byte[] bb = System.Text.Encoding.Default.GetBytes(dd);
                fs.Write(bb, 0, bb.Length);
                fs.Close();
                fs.Dispose();
                return true;
            }
            catch (Exception e)
            {
                lasterror = e.Message;
                return false;
            }
        }
        internal static string LoadAutoLoginData()
        {
            string path = staticApp.AppPath + "SAD.bin";
            string[] d = ReadTextFile(path).Split('|');
            try { if (d.Length >= 4 && d[1] != "") d[1] = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(d[1]), null, DataProtectionScope.CurrentUser)); }
            catch { d[1] = ""; }
            return string.Join("|", d);
        }
        internal static string ReadTextFile(string pa)
        {
            if (!File.Exists(pa))
                return "";
            FileStream fs = new FileStream(pa, FileMode.Open);
            int ix = 0;
            byte[] bb = new byte[4096];
            ix = fs.Read(bb, 0, bb.Length);
            MemoryStream msTmp = new MemoryStream();
            while (ix > 0)
            {
                msTmp.Write(bb, 0, ix);
                ix = fs.Read(bb, 0, bb.Length);
            }
            fs.Close();
            fs.Dispose();
            if (msTmp.Length <= 0)
                return "";

            bb = msTmp.ToArray();
            msTmp.Close();
            msTmp.Dispose();
            return System.Text.Encoding.Default.GetString(bb);
        }

        internal static bool SendFileToServer(string ps,string fileid)
        {
            if (File.Exists(ps) && !CompareFileMD5(fileid, ps))
                if (staticNet.SendFileToServer(ps, fileid))
                    return true;
                else
                {
                    lasterror = staticNet.LastErrorString;
                    return false;
                }
            else
            {
                lasterror = "文件没有经过改变,不用上传!";
                return false;
            }
        }

        internal static int OpenUsersFile(ListViewItem ls, bool Auto, string ManOpenPath)
        {
            string cl, pl, ii;
            Int64 iii;
            int ret;
            cl = staticApp.AppPath + "Users\\" + staticUser.UserID + "\\" + ls.Name;
            pl = staticApp.AppPath + "Users\\" + staticUser.UserID + "\\Temp\\" + ls.Text;
            ii = ls.SubItems[1].Text;
            if (ii == "")
                ii = "0";
            iii = Int64.Parse(ii);
            if (!File.Exists(cl) || !CompareFileMD5(ls.Name, cl))
            {
                if (!staticNet.GetFileFromServer(ls.Name, cl, iii))
                {
                    lasterror = staticNet.LastErrorString;
                    return 0;
                }
            }
            File.Copy(cl, pl, true);
            ret = 0;
            if (Auto)
            {
                ret = staticApp.RunExe(pl);
            }
            else
            {
                ret = staticApp.RunExe(pl, ManOpenPath);
            }
            if (ret == 0)
                lasterror = "打开不成功!";
            else
            {
                if (!staticApp.UpdateFileReadOK(ls.Name, staticUser.UserID))
                {
                    MessageBox.Show(staticApp.LastErrorString);
                }
            }
            return ret;
        }

        private static bool CompareFileMD5(string fileid, string filep)
        {
            string cc, mm;
            string a = staticNet.GetDataFromServer("MD5|" + fileid);
            if (a != "Error")
                cc = a.Trim();
            else
                return false;
            a = GetFileMd5(filep);
            if (a == "Error")
                return false;
            mm = a;
            return cc == mm;
        }
        internal static string GetFileMd5(string filep)
        {
            if (File.Exists(filep))
                return StaticSafe.GetFileMD5(new FileStream(filep, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            else
                return "";
        }

        internal static void CreateUserDirs(string uid)
        {
            //创建以当前ID命名的文件根目录
            //创建Temp目录
            string pp;
            pp = staticApp.AppPath + "Users\\" + uid;
            if (!Directory.Exists(pp))
                Directory.CreateDirectory(pp);
            pp = staticApp.AppPath + "Users\\" + uid + "\\Temp";
            if (!Directory.Exists(pp))
                Directory.CreateDirectory(pp);
            pp = staticApp.AppPath + "Users\\" + uid;
            if (!Directory.Exists(pp))
                Directory.CreateDirectory(pp);
        }

        internal static bool CompareLNFile(string FileID)
        {
            return CompareLNFile(FileID, staticUser.UserID);
        }

        internal static bool CompareLNFile(string FileID, string uid)
        {
            string nls;
            nls = staticApp.AppPath + "Users\\" + uid + "\\" + FileID;
            if (File.Exists(nls))
                return CompareFileMD5(FileID, nls);
            else
                return false;
        }

        internal static string GetFileMD5(string FileID, string uid)
        {
            string nls;
            nls = staticApp.AppPath + "Users\\" + uid + "\\" + FileID;
            return GetFileMd5(nls);
        }
        internal static System.Drawing.Image GetUsbKeyImageFromServerOrUsb(string uid, string ukid)
        {
            System.Drawing.Image img = null;
            string nls;
            nls = staticApp.AppPath + "Users\\" + staticUser.UserID + "\\Temp\\" + ukid + ".Key";

            if (File.Exists(nls))
                img = System.Drawing.Image.FromStream(GetStreamFromFile(nls), true, true);
            else
            {
                if (staticNet.GetUserUsbKeyImageFromServer(uid, ukid, nls))
                    img = System.Drawing.Image.FromStream(GetStreamFromFile(nls), true, true);
                else
                    return null;
            }
            File.Delete(nls);
            return img;
        }

        private static MemoryStream GetStreamFromFile(string p)
        {
            System.Drawing.Image img = System.Drawing.Image.FromStream(new MemoryStream(File.ReadAllBytes(p)));
            MemoryStream ms = new MemoryStream();
            img.Save(ms,System.Drawing.Imaging.ImageFormat.Png);
            img.Dispose();
            ms.Position = 0;
            return ms;
        }

        internal static System.Drawing.Image GetUserPiImageFromServerOrUsb(string pid, string puid,string pmd5)
        {
            System.Drawing.Image img = null;
            string nls;
            nls = staticApp.AppPath + "Users\\" + staticUser.UserID + "\\Temp\\" + pid + ".Key";

            if (File.Exists(nls))
                img = System.Drawing.Image.FromStream(GetStreamFromFile(nls), true, true);
            else
            {
                if (staticNet.GetUserPiImageFromServer(pid, puid,pmd5, nls))
                    img = System.Drawing.Image.FromStream(GetStreamFromFile(nls), true, true);
                else
                {
                    lasterror = staticNet.LastErrorString;
                    return null;
                }
            }
            File.Delete(nls);
            return img;
        }

        internal static void SaveAsFileFromLV(string p, ListViewItem[] lss)
        {
            string aa = new FileInfo(p).DirectoryName;
            foreach (ListViewItem ls in lss)
                SaveAsFileFromLV(aa, ls);
        }

        private static void SaveAsFileFromLV(string path, ListViewItem ls)
        {
            string tagss = ls.Tag.ToString(), pp;
            string[] ls1 = tagss.Split('|');
            if ((ls1.Length >= 4) && (ls1[0] == "Files"))
            {
                string cl = staticApp.AppPath + "Users\\" + staticUser.UserID + "\\" + ls.Name;
                string pl = path + "\\" + ls.Text;
                if (File.Exists(cl))
                {
                    pp = ls1[3];    //获取属性
                    string[] ls12 = pp.Split('`');
                    if (ls12.Length >= 16)
                        if (ls12[14] != "" && bool.Parse(ls12[14]))
                        {
                            File.Copy(cl, pl, true);
                            ls.Checked = false;
                        }
                        else
                            MessageBox.Show("服务器不允许另存为！\n\n" + pl);
                }
                else
                    MessageBox.Show("本地文件不存在,请阅读后再另存为！\n\n" + pl);
            }
        }

        internal static bool OpenUsersFile(string pa, bool p, string opath)
        {
            int a = 0;
            bool ret = true;
            if (p)
            {
                a = staticApp.RunExe(pa);
                if (a == 0)
                {
                    a = staticApp.RunExe(pa, opath);
                    if (a == 0)
                    {
                        ret = false;
                    }
                }
            }
            else
            {
                a = staticApp.RunExe(pa, opath);
                if (a == 0)
                {
                    a = staticApp.RunExe(pa);
                    if (a == 0)
                    {
                        ret = false;
                    }
                }
            }
            return ret;
        }

        internal static bool MakeEmailToOneFile(string emlID, string MailPath, string[] datas)
        {
            frmMessage em = new frmMessage();
            em.Show(); em.SetMessage("正在生成邮件文件... ...");
            int a = int.Parse(datas[10]);
            bool fj = false;
            string[] fjs = new string[0];
            if (a > 0)
            {
                fj = true;
                fjs = datas[11].Split(',');
            }
            string mm = MailPath + emlID + ".MAL";
            FileStream fss = new FileStream(mm, FileMode.Create);
            FileStream fs;
            fs = new FileStream(MailPath + "INFO", FileMode.Open);
            byte[] bb = new byte[4096];
            int ii = 0;
            ii = fs.Read(bb, 0, bb.Length);
            if (ii < bb.Length)
                fss.Write(bb, 0, ii);
            else
                while (ii > 0)
                {
                    fss.Write(bb, 0, ii);
                    ii = fs.Read(bb, 0, bb.Length);
                }

            fs.Close();
            fss.Write(System.Text.Encoding.Default.GetBytes("|MAIL|"), 0, 6);
            fs = new FileStream(MailPath + "DATA", FileMode.Open);
            ii = fs.Read(bb, 0, bb.Length);
            if (ii < bb.Length)
                fss.Write(bb, 0, ii);
            else
                while (ii > 0)
                {
                    fss.Write(bb, 0, ii);
                    ii = fs.Read(bb, 0, bb.Length);
                }

            fs.Close();
            fss.Write(System.Text.Encoding.Default.GetBytes("|MAIL|"), 0, 6);
            if (fj)
            {
                for (int i = 0; i < fjs.Length; i++)
                {
                    string kkl = MailPath + "FJ" + i.ToString() + ".FJ";
                    if (File.Exists(kkl))
                    {
                        fs = new FileStream(kkl, FileMode.Open);
                        ii = fs.Read(bb, 0, bb.Length);
                        if (ii < bb.Length)
                            fss.Write(bb, 0, ii);
                        else
                            while (ii > 0)
                            {
                                fss.Write(bb, 0, ii);
                                ii = fs.Read(bb, 0, bb.Length);
                            }

                        fs.Close();
                    }
                    else
                        fss.Write(System.Text.Encoding.Default.GetBytes("Empty"), 0, 5);
                    fss.Write(System.Text.Encoding.Default.GetBytes("|MAIL|"), 0, 6);
                }
            }
            fss.Close();
            em.Close(); em.Dispose();
            return true;
        }

        internal static bool SplitEMailToMore(string MailPath, string emlID)
        {
            bool ret = false;
            string nn = MailPath + emlID + ".MAL";
            if (!File.Exists(nn))
                return ret;

            FileStream fs = new FileStream(nn, FileMode.Open);

            byte[] bb = new byte[4096];
            int a = 0, b = 0;
            string aa = MailPath + "eml";
            int aap = 0;
            frmMessage em = new frmMessage(); em.Show();

            em.SetMessage("正在准备阅读邮件,请稍候... ...");
            FileStream fss = new FileStream(aa + aap.ToString(), FileMode.Create);
            a = fs.Read(bb, 0, bb.Length);
            while (a > 0)
            {
                int k = 0;
                b = 0;
                Array.Clear(bb, a, bb.Length - a);

                k = staticNet.FindEMKeyEndFromByteArray(bb, b);
                while (k > 0)
                {
                    fss.Write(bb, b, k - b);
                    fss.Close();
                    b = k + 6;
                    if (b < a)
                    {
                        aap++;
                        fss = new FileStream(aa + aap.ToString(), FileMode.Create);
                        k = 0;
                        k = staticNet.FindEMKeyEndFromByteArray(bb, b);
                    }
                    else
                    {
                        aap++;
                        fss = new FileStream(aa + aap.ToString(), FileMode.Create);
                        b = 0;
                        k = 1;
                        break;
                    }
                }

                if (k == 0)
                {
                    if (a > b)
                    {
                        fss.Write(bb, b, a - b);
                    }
                    k = 0;
                }
                a = fs.Read(bb, 0, bb.Length);
            }
            fss.Close();
            fs.Close();
            em.Close(); em.Dispose();

            if (File.Exists(aa + "0"))
            {
                //将第1个文件当作INFO文件
                File.Delete(MailPath + "INFO");
                File.Move(aa + "0", MailPath + "INFO");
            }
            else
                return ret;

            if (File.Exists(aa + "1"))
            {
                //将第2个文件当作DATA文件
                File.Delete(MailPath + "DATA");
                File.Move(aa + "1", MailPath + "DATA");
            }
            string sss = staticApi.JieMi(ReadTextFile(MailPath + "INFO"));
            if (sss == "")
            {
                fs.Close();
                return ret;
            }
            string[] ss = sss.Split(new string[] { "<.L.>" }, StringSplitOptions.None);
            if (ss.Length >= 12)
            {
                if (ss[0] == "EML@BELVENIX" && ss[1] == emlID)
                {
                    if (int.Parse(ss[10]) > 0)
                    {
                        //附件部分处理
                        string[] sgg = ss[11].Split(',');
                        for (int i = 0; i < sgg.Length; i++)
                        {
                            if (!IsInMailFolder(MailPath, sgg[i]))
                                continue;
                            if (File.Exists(aa + (i + 2).ToString()))
                            {
                                File.Delete(MailPath + sgg[i]);
                                File.Move(aa + (i + 2).ToString(), MailPath + sgg[i]);
                            }
                            else
                                break;
                        }
                        ret = true;
                    }
                    else
                        ret = true;
                    return ret;
                }
                else
                {
                    fs.Close();
                    return ret;
                }
            }
            else
            {
                fs.Close();
                return ret;
            }
        }

        private static bool IsInMailFolder(string MailPath, string name)
        {
            try
            {
                string baseDir = Path.GetDirectoryName(Path.GetFullPath(MailPath + "INFO"));
                if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    baseDir += Path.DirectorySeparatorChar;
                string full = Path.GetFullPath(MailPath + name);
                return full.Length > baseDir.Length && full.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        internal static bool SaveFile(string path, byte[] data, bool fm)
        {
            try
            {
                FileStream fss = new FileStream(path, fm ? System.IO.FileMode.Create : System.IO.FileMode.OpenOrCreate);
                fss.Write(data, 0, data.Length);
                fss.Close();
                fss.Dispose(); return true;
            }
            catch (Exception e)
            {
                lasterror = e.Message;
                return false;
            }
        }

        internal static string ReadFile(string PMain)
        {
            if (!File.Exists(PMain))
                return "";
            try
            {
                FileStream fs = new FileStream(PMain, FileMode.Open);
                long ls = fs.Length;
                int ln = 0;
                byte[] bb = new byte[ls];
                ln = fs.Read(bb, 0, (int)ls);
                fs.Close(); fs.Dispose();

                return System.Text.Encoding.Default.GetString(bb, 0, ln);
            }
            catch (Exception err)
            {
                lasterror = err.ToString();
                return "";
            }
        }
    }
}
