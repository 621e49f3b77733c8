using System;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;
using System.IO;

namespace PelleTro
{
    static class staticUpdate
    {
        private static string LastErrorString;
        internal static string NewVer = "1.0.0.1";
        private static string url = "";
        private static string user = "";
        private static string pass = "";
        private static string basedir = @"wwwroot/ZALLETRASupdate/"+staticApp.MyVER+"/";
        private static string basefile = "ZALLETRASupdate.dat";
        static string basepath = url + basedir;
        //更新程序
        internal static bool Init()
        {
            bool _islocalinit = true;
            if (File.Exists(staticApp.AppPath + "Brig.BrG"))
            {
                if (!LoadBrigData(staticApp.AppPath + "Brig.BrG"))
                {
                    url = "ftp://203.0.113.10/";
                    user = "<FTP_USER>";
                    pass = "<FTP_PASSWORD>";
                }
                else
                {
                    _islocalinit = false;
                }
                
            }
            else
            {
                url = "ftp://203.0.113.10/";
                user = "<FTP_USER>";
                pass = "<FTP_PASSWORD>";
            }
            if (_islocalinit)
            {
                SaveBrigData(staticApp.AppPath + "Brig.BrG",url,user,pass);
            }
           
            return true;
        }

        private static void SaveBrigData(string p,string url,string user,string pass)
        {
            string data = url+"|"+user+"|"+pass+"|";
            data = staticApi.JiaMi(data);
            staticFile.SaveFile(p, System.Text.Encoding.Default.GetBytes(data), true);
        }

        private static bool LoadBrigData(string p)
        {
            string data = staticFile.ReadFile(p);
            if (data == null || data == "")
                return false;
            string[] udata = staticApi.JieMi(data).Split('|');
            if (udata.Length < 3)
                return false;
            url = udata[0];
            user = udata[1];
            pass = udata[2];
            return true;
        }

        //启动更新程序 

        static frmPB frm = null;
        internal static bool Start()
        {
            #region 从服务器取更新文件
            
              
            frm = new frmPB();
            frm.Show();
            frm.SetData(0L, "正在检测新版本... ...", 5); 

            string bfdata=GetFtpBaseFileData(url, basedir, basefile);
            frm.Close();
            frm.Dispose();
            if (bfdata == "")
            {
                if (!staticSet.AutoRunUpdate)
                    MessageBox.Show("连接出错或者系统没有检测到有新版本!" + "\n\n服务器返回信息:\n  " + LastErrorString, "更新提示");
                return false;
            }
            else
            {
                string[] appfile = bfdata.Split('|');
                if (!(appfile.Length > 1))
                {
                    if (!staticSet.AutoRunUpdate)
                        MessageBox.Show("连接出错或者系统没有检测到有新版本!" + "\n\n服务器返回信息:\n  " + LastErrorString, "更新提示");
                    return false;
                }
                    
                string nver = appfile[0];
                if (!CommPass(nver, staticApp.MyVER))
                {
                    if (!staticSet.AutoRunUpdate)
                        MessageBox.Show("系统没有检测到有新版本!", "更新提示");
                    return true;
                }
                else
                {
                    if (MessageBox.Show("系统检测到有新版本(" + nver + "),是否立即更新?\n\n更新内容:\n  " + appfile[appfile.Length - 1],
                       "软件更新", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != DialogResult.Yes)
                        return true;

                }
                frm = new frmPB();
                frm.Show();

                string runfile = "";
                string updatepath = staticApp.AppPath + "Update\\" + nver + "\\";
                System.IO.Directory.CreateDirectory(updatepath);
                frm.SetData(0L, "正在开始下载文件... ...", 20);
                for (int i = 1; i < appfile.Length - 1; i++)
                {
                    string cfile = "";
                    string[] fdata = appfile[i].Split(',');
                    if (fdata.Length >= 3)
                    {
                        string ftppath = url + basedir + fdata[0];
                        string filepath = updatepath + fdata[0];

                        string oldfilepath = staticApp.AppPath + fdata[1] + fdata[2];
                        frm.SetMessage("正在下载 " + fdata[2] + " ... ...");
                        frm.SetPBvalue((int)((double)i / (appfile.Length - 1) * 100));
                        if (GetFtpFile(ftppath, filepath))
                        {
                            runfile += "|" + filepath + "," + oldfilepath;
                        }
                        else
                        {
                            if (!staticSet.AutoRunUpdate)
                                MessageBox.Show(LastErrorString, "下载出错");
                            //缺一个文件就不更新, 以免新旧文件混在一起
                            runfile = "";
                            break;
                        }


                    }
                    staticApp.DoEvents();
                }
                frm.SetData(0L, "完成下载.", 100);
                
                if (runfile == "")
                {
                    frm.Close();
                    frm.Dispose();
                    return true;
                }
                runfile = staticApp.AppPath + staticApp.myFileName + ".exe" + runfile;
                staticFile.SaveFile(staticApp.AppPath + "update.ini",
                    System.Text.Encoding.Default.GetBytes(runfile), true);


                frm.Close();
                frm.Dispose();
                if (!staticSet.AutoRunUpdate)
                    MessageBox.Show("新文件下载完毕!\n软件将关闭并启动更新程序,完成后自动启动!\n如果自动启动失败,在在更新目录Update中选择相应的老版本从重新更新或者不再更新.", "更新提示",
                        MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                string updateprog = staticApp.AppPath + "Update.exe";
                try
                {
                    staticApp.isExit = true;
                    staticApp.MainForm.Stop();
                    staticApp.MainForm.Exit();
                    staticApp.RunUpdateExe(updateprog, staticSet.AutoRunUpdate);

                }
                catch (Exception exp)
                {
                    if (!staticSet.AutoRunUpdate)
                    MessageBox.Show(exp.Message);
                }
                return true;
            }

            #endregion

        }

        internal static bool GetFtpFile(string ftppath, string locaf)
        {
               return DownFileFromFtp(ftppath, locaf); 
        }

        private static bool DownFileFromFtp(string ftppath, string filepath)
        {
            bool ret = false;
            staticApp.Runing = false;
            FtpWebResponse res = null;
            FileStream fs = null;
            try
            {
                FtpWebRequest req = (FtpWebRequest)System.Net.WebRequest.Create(new Uri(ftppath));
                req.Credentials = new NetworkCredential(user, pass);
                req.Method = WebRequestMethods.Ftp.DownloadFile;
                req.UseBinary = true;
                res = (FtpWebResponse)req.GetResponse();
               
                //下载文件
                using (Stream stream = res.GetResponseStream())
                {
                    long tot = res.ContentLength;
                    int len = 2048;
                    int bytesRead;
                    long tt = 0;
                    byte[] buffer = new byte[len];
                    bytesRead = stream.Read(buffer, 0, len);

                    fs = new FileStream(filepath, FileMode.Create);
                    while (bytesRead > 0)
                    {
                        fs.Write(buffer, 0, bytesRead);
                        tt += bytesRead;
                        if (frm != null)
                            frm.SetReadLong(tt);
                        staticApp.DoEvents();
                        bytesRead = stream.Read(buffer, 0, len);
                    }
                    if (frm != null) frm.SetReadLong(0L);

                    stream.Close();
                    fs.Close();
                    res.Close();
                    ret = true;
                }
                //读取完毕
            }
            catch (Exception e)
            {
                LastErrorString = e.Message ;
                if (fs != null) fs.Close();
                if (res != null) res.Close();
            if (frm != null) frm.SetMessage(e.Message);
            }
            staticApp.Runing = false;
            return ret;
        }

        private static bool CommPass(string ver, string p)
        {
            
            string[] nvers = ver.Split('.');
            string[] lvers = p.Split('.');
            if (nvers.Length == lvers.Length)
            {
                for (int i = 0; i < nvers.Length; i++)
                {
                    if (int.Parse(nvers[i]) > int.Parse(lvers[i]))
                        return true;
                    if (int.Parse(nvers[i]) < int.Parse(lvers[i]))
                        return false;
                }
            }
            return false;
        }

        private static string GetFtpBaseFileData(string url, string basedir, string basefile)
        {
            string uri = url + basedir + basefile;
            string savepath = staticApp.AppPath + "temp\\";
            if (!Directory.Exists(savepath)) Directory.CreateDirectory(savepath);
            savepath += basefile;
            if (GetFtpFile(uri, savepath))
            {
                string redata = staticFile.ReadFile(savepath);
                File.Delete(savepath);
                return redata;
            }
            else
                return "";

        }

        internal static bool UpdateSql()
        {
            string sqlpath = staticApp.AppPath + "Data\\Update.Sql";
            if (File.Exists(sqlpath))
            {
                string strdata = staticFile.ReadFile(sqlpath);
                if (strdata == null || strdata == "") return false;
                bool okr = false;
                string[] sqls = strdata.Split('|');
                if (MessageBox.Show("发现存在数据库更新文件,若不进行更新有可能运行会出错,是否立即更新?","数据库更新",MessageBoxButtons.YesNo,MessageBoxIcon.Asterisk)==DialogResult.No)
                        return false;

                if (sqls.Length > 1 && sqls[0] == staticApp.MyVER)
                {
                 okr = true;
                    for (int i = 1; i < sqls.Length; i++)
                    {
                        try
                        {
                        if (!staticApp.Conn.Run(sqls[i]))
                            {
                                MessageBox.Show(staticApp.Conn.LastErrorString + "\n" + sqls[i], "运行SQL语句出错");
                                okr = false;
                            }
                        }
                        catch
                        {
                            okr = false;
                        }

                    }
                }//ver
                if(okr)
                    File.Delete(sqlpath);
                else
                {
                    if (MessageBox.Show("升级数据库有错,是否下次启动重试?", "数据库升级出错", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.No)
                    {
                        File.Delete(sqlpath);
                    }
                }
                return okr;

            }//exit
            return true;
        }

        internal static string GetWillUpdateFileNum(string ver)
        {
            string path = staticApp.AppPath + "ClientUpdateFiles\\" +ver;
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);
            string[] sfiOld = Directory.GetFiles(path);

            return sfiOld.Length.ToString();
        }

        internal static bool SaveIpsToBrigServer(string ip, int[] p)
        {
            string wurl = url + "wwwroot/ZALLETRA/Users/belvenix." + staticApp.MyBrigName;
            string data="@BELVENIX_BRIG|"+staticApp.MyBrigName+"|"+ip+","+string.Join<int>(",", p)+"|"+staticApp.MyBrigPass+"|";
            string redata = staticApi.JiaMi(data);
            return UpdateFtpFile(wurl, redata);
        }

        private static bool UpdateFtpFile(string url, string data)
        {
            bool ret = false;
            staticApp.Runing = false;
            try
            {
                FtpWebRequest req = (FtpWebRequest)System.Net.WebRequest.Create(new Uri(url));
                req.Credentials = new NetworkCredential(user, pass);
                req.Method = WebRequestMethods.Ftp.UploadFile;
                req.UseBinary = true;
                req.KeepAlive = false;
                req.ContentLength =data.Length;

                byte[] buffer = System.Text.Encoding.Default.GetBytes(data);
                try
                {
                    Stream sWrite = req.GetRequestStream();


                    sWrite.Write(buffer, 0, buffer.Length);

                    sWrite.Close();
                    ret = true;
                }
                catch (Exception ee)
                {
                    LastErrorString = ee.ToString();
                    ret = false;
                }
            }
            catch (Exception exp)
            {
                LastErrorString = exp.ToString();
                ret = false;
            }
            staticApp.Runing = false;
            return ret;
        }

    }

}
