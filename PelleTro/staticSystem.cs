/*
 * Server-side helpers that decide whether files may move between clients and the server, record
 * those moves in database tables (fileslib, DirFilesLib, filepislib, the Email tables), and stream
 * file bodies over sockets. Client values are put into SQL text through SqlStr, SqlNumber or
 * SqlName and run through staticApp.Conn. Failures come back as false or an error string, with the
 * message also stored in the shared static lasterror. Bodies are kept under directories from
 * staticApp, named by id with fixed extensions, and IsFileName checks most ids before they become
 * paths. Each transfer is a '|'-separated text header ending in "LLQQ|" followed by raw bytes in
 * 4096-byte blocks, read until the socket returns 0.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Net.Sockets;
using System.Threading;

namespace PelleTro
{
    static class staticSystem
    {
        /// <summary>
        /// Last error message for the whole process, one value shared by every caller. Failing
        /// methods write it and callers read it after a false or empty result. Most methods do not
        /// clear it when they start, so after a success it can still hold the text of an earlier
        /// failure.
        /// </summary>
        internal static string lasterror = "";

        //SQL 字符串值中的单引号转义
        private static string SqlStr(string value)
        {
            // Doubles each single quote so the value can sit between quotes in SQL text, for
            // example O'Neil becomes O''Neil. Null comes back as null, and concatenating null adds
            // nothing, so the literal ends up as ''.
            return value == null ? null : value.Replace("'", "''");
        }

        //SQL 数值，非数字时使用 NULL
        private static string SqlNumber(string value)
        {
            double d;
            // Returns the trimmed text, unquoted, when double.TryParse accepts it under
            // NumberStyles.Float with the invariant culture, and the literal NULL otherwise. So "
            // 12.5 " gives 12.5 and "1e3" is kept. "12,5" and "1,000" give NULL, because Float
            // allows no group separators and the invariant decimal mark is a dot.
            if (value != null && double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out d)) return value.Trim();
            return "NULL";
        }

        //SQL 表名片段，只保留字母和数字
        private static string SqlName(string value)
        {
            // Null gives an empty fragment. Otherwise only characters that char.IsLetterOrDigit
            // accepts are kept, which includes non-Latin letters, so "se nd;" becomes "send".
            if (value == null) return "";
            StringBuilder sb = new StringBuilder();
            foreach (char c in value)
            {
                if (char.IsLetterOrDigit(c)) sb.Append(c);
            }
            return sb.ToString();
        }

        //文件名或目录名片段，不得含有路径分隔符等字符
        internal static bool IsFileName(string value)
        {
            if (value == null) return true;
            // Null and the empty string both pass. A value fails if it holds any character from
            // Path.GetInvalidFileNameChars, any backslash, or is exactly "..". So "a..b" and "."
            // pass, while "x\\y" and ".." do not.
            return value.IndexOfAny(Path.GetInvalidFileNameChars()) < 0 && value.IndexOf('\\') < 0 && value != "..";
        }

        #region 对文件类方法的扩充

        /// <summary>
        /// 由文件ID获取实体文件的MD5校验码
        /// </summary>
        /// <param name="fid"></param>
        /// <returns></returns>
        internal static string GetFileMD5FromFileID(string fid)
        {
            // The path is built before the check, but because || short-circuits, File.Exists only
            // sees it after IsFileName has accepted fid. Both a bad id and a missing body give
            // "Error".
            string filep = staticApp.GetFilesDir() + fid + ".0xFF";
            if (!IsFileName(fid) || !File.Exists(filep)) return "Error";
            return staticSystem.GetFileMd5(filep);
        }
        /// <summary>
        /// 由文件名获取文件的MD5校验码
        /// </summary>
        /// <param name="filep"></param>
        /// <returns></returns>
        internal static string GetFileMd5(string filep)
        {
            // Opens read-only with FileShare.ReadWrite so the hash can be taken while another
            // handle writes the file. GetFileMD5 closes the stream. A missing file makes the
            // FileStream constructor throw here, outside the try in GetFileMD5, so the exception
            // reaches the caller instead of becoming "Error".
            return staticSystem.GetFileMD5(new FileStream(filep, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
        }
        /// <summary>
        /// Hashes the whole stream and returns 32 upper-case hex characters: BitConverter gives
        /// pairs like "9E-10-..." and the dashes are removed. Any failure while hashing gives
        /// "Error". The stream is closed on both paths.
        /// </summary>
        private static string GetFileMD5(System.IO.FileStream oFileStream)
        {
            string md5 = "";
            System.Security.Cryptography.MD5CryptoServiceProvider provider = new System.Security.Cryptography.MD5CryptoServiceProvider();
            try
            {
                byte[] hash = provider.ComputeHash(oFileStream);
                oFileStream.Close();
                md5 = BitConverter.ToString(hash).Replace("-", "");
            }
            catch
            {
                oFileStream.Close();
                md5 = "Error";
            }
            return md5;
        } 

        #endregion
       
        #region 对文件下载的全方位判断

        /// <summary>
        /// Allows a download only after three checks in this order: the fileslib query returns
        /// something other than an empty string, fstate is 正常 or 已归档, and the body fileid.0xFF
        /// exists in the files directory. Each failure writes the message to both lasterror and
        /// rez. On success rez is set to empty.
        /// </summary>
        internal static bool CanSendFileToClient(string fileid, string userid, ref string rez)
        {
            string fstate = staticApp.Conn.Rk("select rtrim(fstate) as ccc from fileslib where fid='" + SqlStr(fileid) + "'", "ccc");
            if (fstate == "")
            {
                lasterror = "文件文件记录!无法下载!"; rez = lasterror; return false;
            }
            if (fstate != "正常" && fstate != "已归档")
            {
                lasterror = "文件状态不正常(" + fstate + "),无法下载!"; rez = lasterror; return false;
            }
            if (!File.Exists(staticApp.GetFilesDir() + fileid + ".0xFF"))
            {
                lasterror = "实体文件不存在，无法下载!"; rez = lasterror; return false;
            }
            rez = "";
            return true;
        }

        /// <summary>
        /// Allows an upload that replaces a body. It fails if there is no record. If fupdate is
        /// false it fails only when a body already exists, so the first upload is still let
        /// through. It fails if fdang is non-empty and true, or if fstate is not 正常. bool.Parse
        /// throws a FormatException on any text other than True or False (case ignored), so a blank
        /// fupdate throws here instead of returning false.
        /// </summary>
        internal static bool CanGetFileFromClient(string fileid, string userid, ref string rez)
        {
            DataRow wdr = staticApp.Conn.Rr("select * from fileslib where fid='" + SqlStr(fileid) + "'");
            bool flag = true;
            if (wdr == null)
            {
                lasterror = "无法找到文件记录!"; flag = false;
            }
            else if (!bool.Parse(wdr["fupdate"].ToString()) && File.Exists(staticApp.GetFilesDir() + wdr["fid"].ToString().Trim() + ".0xFF"))
            {
                lasterror = "文件不允许更新！"; flag = false;
            }
            else if (wdr["fdang"].ToString().Trim() != "" && bool.Parse(wdr["fdang"].ToString()))
            {
                lasterror = "文件已经归档，无法更新!"; flag = false;
            }
            else if (wdr["fstate"].ToString().Trim() != "正常")
            {
                lasterror = "文件状态不正常(" + wdr["fstate"].ToString().Trim() + ")，无法更新!"; flag = false;
            }
            rez = lasterror;
            return flag;
        }

        /// <summary>
        /// Registers uploaded files in one call. files holds comma-separated records, each split on
        /// backticks as fid, fname, flong, ftype, fdatetime, fowerid, fstate, ftext. looks and pis
        /// are backtick lists of reader and annotator user ids. args gives the owner's folder id,
        /// then fpublic, fupdate, frpback and fsaveas. For each file whose fileslib insert
        /// succeeds, the method adds one NewNotReadFile row per reader, one NewNotPiFile row per
        /// annotator, one row in the folder from args[0], and one MyOwerFile row. A failed file
        /// insert skips that file's links but the loop goes on. Any failure clears the result.
        /// </summary>
        internal static bool CreateFileFromClient(string files, string looks, string pis, string args, string userid)
        {
            string[] dfiles = files.Split(',');
            string[] dlooks = looks.Split('`');
            string[] dpis = pis.Split('`');
            string[] dArgs = args.Split('`');

            bool fl = true;
            for (int i = 0; i < dfiles.Length; i++)
            {
                string[] dd = dfiles[i].Split('`');
                // New records start with fdemo empty, fpisum 0, freadsum 0 and fdang 'false'.
                // args[1] fills fpublic here and is also the state of the owner's folder row
                // below.
                string wsql = "insert into fileslib (fid,fname,flong,ftype,fdatetime,fowerid,fstate,ftext,fpublic,fupdate,frpback,fsaveas,fdemo,fpisum,freadsum,fdang) values ('" + SqlStr(dd[0]) + "','" + SqlStr(dd[1]) + "'," + SqlNumber(dd[2]) + ",'" + SqlStr(dd[3]) + "','" + SqlStr(dd[4]) + "','" + SqlStr(dd[5]) + "','" + SqlStr(dd[6]) + "','" + SqlStr(dd[7]) + "','" + SqlStr(dArgs[1]) + "','" + SqlStr(dArgs[2]) + "','" + SqlStr(dArgs[3]) + "','" + SqlStr(dArgs[4]) + "','',0,0,'false')";
                if (!staticApp.Conn.Run(wsql))
                {
                    fl = false; lasterror = staticApp.Conn.LastErrorString;
                }
                else
                {
                    // Splitting an empty string gives one empty element, so looks = "" still
                    // inserts one NewNotReadFile row with an empty uid. "u2`u3" inserts two rows.
                    for (int k = 0; k < dlooks.Length; k++)
                    {
                        wsql = "insert into DirFilesLib (lid,did,fid,uid,state,fdatetime) values ('" + Guid.NewGuid().ToString() + "','NewNotReadFile','" + SqlStr(dd[0]) + "','" + SqlStr(dlooks[k]) + "'" + ",'False','" + SqlStr(dd[4]) + "')";
                        fl &= staticApp.Conn.Run(wsql);
                    }
                    for (int k = 0; k < dpis.Length; k++)
                    {
                        wsql = "insert into DirFilesLib (lid,did,fid,uid,state,fdatetime) values ('" + Guid.NewGuid().ToString() + "','NewNotPiFile','" + SqlStr(dd[0]) + "','" + SqlStr(dpis[k]) + "'" + ",'False','" + SqlStr(dd[4]) + "')";
                        fl &= staticApp.Conn.Run(wsql);
                    }
                    wsql = "insert into DirFilesLib (lid,did,fid,uid,state,fdatetime) values ('" + Guid.NewGuid().ToString() + "','" + SqlStr(dArgs[0]) + "','" + SqlStr(dd[0]) + "','" + SqlStr(userid) + "','" + SqlStr(dArgs[1]) + "','" + SqlStr(dd[4]) + "')";
                    fl &= staticApp.Conn.Run(wsql);

                    wsql = "insert into DirFilesLib (lid,did,fid,uid,state,fdatetime) values ('" + Guid.NewGuid().ToString() + "','MyOwerFile','" + SqlStr(dd[0]) + "','" + SqlStr(userid) + "'" + ",'False','" + SqlStr(dd[4]) + "')";
                    fl &= staticApp.Conn.Run(wsql);
                }
            }
            return fl;
        }

        internal static bool CreateDirFromClient(string userid, string[] dires)
        {
            // dires is read as did, dname, bootid, bootname, state. The owning uid comes from the
            // parameter, not from the array.
            string sql = "insert into DirsLib (did,dname,bootid,bootname,uid,state) values ('" + SqlStr(dires[0]) + "','" + SqlStr(dires[1]) + "','" + SqlStr(dires[2]) + "','" + SqlStr(dires[3]) + "','" + SqlStr(userid) + "','" + SqlStr(dires[4]) + "')";
            return staticApp.Conn.Run(sql);
        }

        /// <summary>
        /// The file links and child folders of the deleted folder are moved to the fixed folder id
        /// MyProFile.
        /// </summary>
        internal static bool DeleteClientDir(string did, string uid)
        {
            string dirN = "MyProFile";//文件要转移到的目录ID
            string sql = "delete from dirslib where uid='" + SqlStr(uid) + "' and did='" + SqlStr(did) + "'";
            string sql2 = "Update dirfileslib set did='" + dirN + "' where did='" + SqlStr(did) + "'";
            string sql3 = "Update dirslib set bootid='" + dirN + "' where bootid='" + SqlStr(did) + "'";
            // && short-circuits: if deleting the folder row fails, the file links and child
            // folders are not moved.
            return (staticApp.Conn.Run(sql) && staticApp.Conn.Run(sql2) && staticApp.Conn.Run(sql3));
        }

        /// <summary>
        /// Deletes a file only if uid owns it, it has no annotations (fpiSum at most 0) and it is
        /// not archived. Then the fileslib row and every DirFilesLib link go, and finally the body.
        /// An error while deleting the body does not change the result: it is appended to
        /// Log\&lt;fid&gt;.log under the application path.
        /// </summary>
        internal static bool DeleteClientFile(string fid, string uid)
        {
            DataRow fh1 = staticApp.Conn.Rr("select * from fileslib where fid='" + SqlStr(fid) + "'");
            if (fh1 == null) return false;
            bool fl = true;
            // The "0" prefix lets an empty fpiSum parse as 0, and "3" becomes "03", which is 3. A
            // negative value such as "-1" becomes "0-1", which int.Parse rejects with a
            // FormatException.
            if (fh1["fowerid"].ToString().Trim() == uid && int.Parse("0" + fh1["fpiSum"].ToString()) <= 0 && !bool.Parse(fh1["fdang"].ToString())) fl = true;
            else
            {
                lasterror = "不是自己发布的,或者已经受批示过的,或者已经归档的文件无法删除!"; fl = false;
            }
            if (fl)
            {
                // fpisum<=0 is checked again in the delete itself, so an annotation added after
                // the read above keeps the row.
                string fh2 = "delete from fileslib where fid='" + SqlStr(fid) + "' and fpisum<=0";
                string fh3 = "delete from dirfileslib where fid='" + SqlStr(fid) + "'";//如果不再更新文件识别号，则这个表中的记录全部删除。
                // Single & evaluates both Run calls, so the links are removed even when deleting
                // the fileslib row fails.
                fl = fl & staticApp.Conn.Run(fh2) & staticApp.Conn.Run(fh3);
            }
            if (fl)
            {
                string fsp = staticApp.GetFilesDir() + fid + ".0xFF";
                if (IsFileName(fid) && File.Exists(fsp))
                {
                    try
                    {
                        File.Delete(fsp);
                    }
                    catch (Exception xx)
                    {
                        staticFile.SaveFile(staticApp.AppPath + @"Log\" + fid + ".log", System.Text.Encoding.Default.GetBytes("文件实体删除出错:" + xx.Message), true);
                    }
                }
            }
            return fl;
        }

        #endregion        

        #region 查询方法

        //尚未批示此文件的用户序列
        internal static string GetNotPiUsers(string fileid)
        {
            // Returns the ids of users who still have this file under NewNotPiFile, joined by
            // commas. With no rows, it returns "" and copies the connection's last error string,
            // which may describe an earlier statement.
            string[] users = staticApp.Conn.RkA("Select rtrim(uid) as ccc from DirFilesLib where did='NewNotPiFile' and fid='" + SqlStr(fileid) + "'", "ccc");
            if (users != null && users.Length > 0)
            {
                return String.Join(",", users);
            }
            lasterror = staticApp.Conn.LastErrorString;
            return "";
        }

        //设置文件已经读过
        internal static string AddFileReadSum(string fid, string uid)
        {
            // Marks one reader's copy as read. Only when the NewNotReadFile row for this fid and
            // uid is found does the link move to MyReadFile and freadsum go up by 1. A second call
            // finds no such row, so the count rises once per reader. The Run results are ignored:
            // the reply is "OK|" unless an exception gives "NO|Error|" plus its message.
            string rezout = "OK|";
            try
            {
                string fuid = staticApp.Conn.Rk("Select * from DirFilesLib where did='NewNotReadFile' and fid='" + SqlStr(fid) + "' and uid='" + SqlStr(uid) + "'", "uid");
                if (fuid == uid)
                {
                    string sql = "Update DirFilesLib Set did='MyReadFile' where did='NewNotReadFile' and fid='" + SqlStr(fid) + "' and  uid='" + SqlStr(uid) + "'";

                    staticApp.Conn.Run(sql);
                    sql = "Update FilesLib Set freadsum=freadsum+1 where fid='" + SqlStr(fid) + "'";
                    staticApp.Conn.Run(sql);
                }
            }
            catch (Exception xx)
            {
                rezout = "NO|Error|" + xx.Message;
            }
            return rezout;
        }
              
        #endregion

        #region 对文件进行收回或者归档处理

        /// <summary>
        /// 收回
        /// </summary>
        /// <param name="fl"></param>
        /// <returns></returns>
        internal static bool GetBackFile(string uid, string fl, out string rez)
        {
            // Withdraws each file in the comma-separated list that uid owns and that has no
            // annotations. It deletes the body, the fileslib row and all DirFilesLib links. The
            // method always returns true, and the outcome is in rez. For example, with "a,b" where
            // b has annotations, rez is "成功回收文件:,a,,回收失败文件:,已有审批记录，不能收回". A missing record adds
            // the fid with its message, while the other failures add only the message.
            string[] fls = fl.Split(',');
            string rezOK = "";
            string rezNO = "";
            for (int i = 0; i < fls.Length; i++)
            {
                DataRow xdr = staticApp.Conn.Rr("select * from fileslib where fid='" + SqlStr(fls[i]) + "'");
                if (xdr == null) { rezNO += (rezNO == "" ? "" : ",") + fls[i] + "没有文件记录!"; continue; }
                string fpsum = xdr["fpisum"].ToString().Trim();
                string SsyNum = xdr["freadsum"].ToString().Trim();
                string fOwerid = xdr["fowerid"].ToString().Trim();
                string ErrStr = "";
                bool fl1 = true;
                if (fOwerid != uid) { ErrStr = "不是自己发布的文件不能收回!"; fl1 = false; }
                else if (int.Parse("0" + fpsum) > 0) { ErrStr = "已有审批记录，不能收回"; fl1 = false; }
                if (fl1)
                {
                    string fp = staticApp.GetFilesDir() + "\\" + fls[i].Trim() + ".0xFF";
                    if (IsFileName(fls[i].Trim()) && File.Exists(fp))
                    {
                        File.Delete(fp);
                    }
                    // The delete repeats the owner and "not fpisum>0" conditions, so only rows
                    // that still meet them are removed.
                    staticApp.Conn.Run("delete from fileslib where fid='" + SqlStr(fls[i]) + "' and (not fpisum>0) and fowerid='" + SqlStr(uid) + "'");
                    staticApp.Conn.Run("delete from dirfileslib where fid='" + SqlStr(fls[i]) + "'");
                    if (rezOK == "") rezOK = fls[i];
                    else rezOK += "," + fls[i];
                }
                else
                {
                    // Messages are joined with commas in list order.
                    if (rezNO == "") rezNO = ErrStr;
                    else rezNO += "," + ErrStr;
                }
            }
            rez = (rezOK == "" ? "" : "成功回收文件:," + rezOK) + (rezNO == "" ? "" : ",,回收失败文件:," + rezNO);
            return true;
        }

        /// <summary>
        /// 存档
        /// </summary>
        /// <returns></returns>
        internal static bool SetFileInDang(string uid, string did, string fl, out string rez)
        {
            // Archives each listed file that uid owns by giving it a new id "Dang" + year + "." +
            // month + "_Ower" + uid + "_" + the old id without its first character. For uid u1,
            // fid F123 and month 3 of year Y, the new id is DangY.3_Oweru1_123, with no zero
            // padding on the month. Files with no record or another owner are skipped without any
            // message. The method always returns true, and rez is the success list plus "," plus
            // the error list, so it begins with a comma.
            string[] fls = fl.Split(',');
            string mi, newFid, orgFid, OrgFilePath, newFiePath, sql;
            string rezOk = "";
            string rezNoOk = "";

            rez = "";
            for (int i = 0; i < fls.Length; i++)
            {
                DataRow xdr = staticApp.Conn.Rr("Select * from fileslib where fid='" + SqlStr(fls[i]) + "'");
                if (xdr != null)
                {
                    if (xdr["fowerid"].ToString().Trim() == uid)
                    {
                        // Substring(1) throws for an empty id, and two ids that differ only in
                        // their first character map to the same archive id within one month.
                        mi = "Dang" + System.DateTime.Today.Year.ToString() + "." + System.DateTime.Today.Month.ToString() + "_Ower" + uid + "_" + fls[i].Substring(1);
                        newFid = mi;
                        orgFid = fls[i];
                        OrgFilePath = staticApp.GetFilesDir() + orgFid + ".0xFF";
                        newFiePath = staticApp.GetFilesDir() + newFid + ".0xFF";
                        // The record is renamed first. Only if that update succeeds are the body
                        // moved and the link and annotation tables rewritten to the new id.
                        if (staticApp.Conn.Run("Update FilesLib Set fid='" + SqlStr(newFid) + "',fname='已归档~'+fname,fstate='已归档',fDang='true' where fid='" + SqlStr(fls[i]) + "'"))
                        {
                            if (IsFileName(orgFid) && IsFileName(newFid) && File.Exists(OrgFilePath))
                            {
                                try
                                {
                                    // File.Delete does nothing when the target is missing. It
                                    // clears an existing target so File.Move, which does not
                                    // overwrite, can succeed. Other delete errors are ignored here
                                    // and will surface from the move.
                                    File.Delete(newFiePath);
                                }
                                catch { }
                                File.Move(OrgFilePath, newFiePath);
                            }
                            // Only annotation links (MyPiFile, MyPiUpdateFile) survive archiving.
                            // They are re-pointed to the new id, and the owner gets one new link
                            // in folder did.
                            sql = "delete from  dirfileslib where fid='" + SqlStr(orgFid) + "' and did<>'MyPiFile' and did<>'MyPiUpdateFile'";
                            if (!staticApp.Conn.Run(sql)) rezNoOk += staticApp.Conn.LastErrorString;
                            sql = "update dirfileslib  set fid='" + SqlStr(newFid) + "' where fid='" + SqlStr(orgFid) + "'";
                            if (!staticApp.Conn.Run(sql)) rezNoOk += staticApp.Conn.LastErrorString;
                            sql = "insert into dirfileslib (lid,did,fid,uid,state) values ('" + Guid.NewGuid().ToString() + "','" + SqlStr(did) + "','" + SqlStr(newFid) + "','" + SqlStr(uid) + "','False')";
                            if (!staticApp.Conn.Run(sql)) rezNoOk += staticApp.Conn.LastErrorString;
                            sql = "update filepislib set fid='" + SqlStr(newFid) + "',fname='已归档~'+fname where fid='" + SqlStr(orgFid) + "'";
                            if (!staticApp.Conn.Run(sql)) rezNoOk += staticApp.Conn.LastErrorString;
                            rezOk += "," + orgFid + "成功!";
                        }
                        else
                        {
                            rezNoOk = rezNoOk + "," + orgFid + "失败:" + staticApp.Conn.LastErrorString;
                        }
                    }
                }
            }

            rez = rezOk + "," + rezNoOk;
            return true;
        }

        #endregion

        /// <summary>
        /// Builds ten comma-joined slots: the server's new version, the user's unread and
        /// un-annotated file counts, a fixed "0", the count from staticUpdate.GetWillUpdateFileNum
        /// for the client version, and the unread notice and unread mail counts. Slots 7 to 9 stay
        /// null, which String.Join writes as empty, so the string ends with ",,,".
        /// </summary>
        internal static bool GetUserNotData(string uid, string ver, out string Rez)
        {
            string[] rezs = new string[10];
            rezs[0] = staticUpdate.NewVer;
            // The "0" prefix turns an empty query result into "0". A count of 5 is sent as "05".
            rezs[1] = "0" + staticApp.Conn.Rk("select count(*) as ccc from dirfileslib where uid='" + SqlStr(uid) + "' and did='NewNotReadFile'", "ccc");
            rezs[2] = "0" + staticApp.Conn.Rk("select count(*) as ccc from dirfileslib where uid='" + SqlStr(uid) + "' and did='NewNotPiFile'", "ccc");
            rezs[3] = "0";
            rezs[4] = staticUpdate.GetWillUpdateFileNum(ver);
            rezs[5] = "0" + staticApp.Conn.Rk("select count(*) as ccc from GongGaoNoReadLib where uid='" + SqlStr(uid) + "'", "ccc");
            rezs[6] = "0" + staticApp.Conn.Rk("select count(*) as ccc from EMailNOReadLib where uid='" + SqlStr(uid) + "'", "ccc");
            Rez = String.Join(",", rezs);
            return true;
        }

        //接收客户端发送的文件
        internal static void GetFile(string fileid, long filesize, Socket send, byte[] dat, int readsize)
        {
            if (!IsFileName(fileid)) return;
            string dir = staticApp.GetFilesDir();
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            string fnp = dir + @"\" + fileid + ".0xFF";
            FileStream fs = null;
            try
            {
                int kidx = staticApp.FindKeyEndFromByteArray(dat);
                fs = new FileStream(fnp, FileMode.Create);
                byte[] fbuf = new byte[4096];
                int fileReceiveNum = 0;
                long filesendr = 0;
                // For example, readsize 100 and kidx 40 write 60 bytes starting at offset 40. If
                // kidx is 0, nothing from the first buffer is written.
                if (kidx != 0 && readsize > kidx) fs.Write(dat, kidx, readsize - kidx);//不足4096,两个秘钥一起实现
                try
                {
                    fileReceiveNum = send.Receive(fbuf, fbuf.Length, SocketFlags.None);//bytes会阻塞等待,但是为0就是Sava终止,但不知正常还是异常
                    while (fileReceiveNum > 0)
                    {
                        fs.Write(fbuf, 0, fileReceiveNum);
                        filesendr += fileReceiveNum;
                        fileReceiveNum = send.Receive(fbuf, fbuf.Length, SocketFlags.None);
                    }
                }
                catch { }
                fs.Close(); fs.Dispose();
            }
            catch { if (fs != null) fs.Close(); }
        }

        //发送文件给客户端
        internal static void SendFile(Socket sock, string fileid)
        {
            string fp = staticApp.GetFilesDir() + fileid + ".0xFF";
            if (IsFileName(fileid) && File.Exists(fp))
            {
                FileStream fs = null;
                try
                {
                    // FileStream with only a mode opens for read and write with FileShare.Read, so
                    // the open fails while another handle has the body open for writing.
                    fs = new FileStream(fp, FileMode.Open);
                    long len = fs.Length;
                    string mesender = "GetAFile|" + fileid + "|" + len.ToString() + "|LLQQ|";
                    byte[] fbuf = new byte[4096];
                    byte[] bsend;
                    bsend = Encoding.Default.GetBytes(mesender);
                    sock.Send(bsend, bsend.Length, SocketFlags.None);
                    int fileSendNum = 0;
                    fbuf = new byte[4096];
                    fileSendNum = fs.Read(fbuf, 0, fbuf.Length);
                    while (fileSendNum > 0)
                    {
                        sock.Send(fbuf, fileSendNum, SocketFlags.None);
                        fileSendNum = fs.Read(fbuf, 0, fbuf.Length);
                    }
                    fs.Close(); fs.Dispose();
                }
                catch { if (fs != null) fs.Close(); }
            }
            else
            {
                string mesender = "Error|没有找到文件!";
                sock.Send(Encoding.Default.GetBytes(mesender));
            }
        }

        // 用户发送自己手签名的图像 0x99
        internal static bool SendUserPiImageFile(Socket sock, string pid, string uid, string pmd5)
        {
            // Sends a user's handwritten signature image Pis.<uid>.<pid>.0x99 from the USB-key
            // directory. The result is true only after the whole file is sent. A missing file or a
            // checksum mismatch sets lasterror and returns false.
            bool r = false;
            string fp = staticApp.GetUserUsbKeyFileDir() + @"Pis.";//不是0x88了
            fp = fp + uid + "." + pid + ".0x99";//不是img.开头了
            if (IsFileName(uid) && IsFileName(pid) && File.Exists(fp))
            {
                string pmd5Server = GetFileMd5(fp);
                // An empty pmd5 skips the check. Otherwise the client hash must equal the server's
                // upper-case hex exactly, so a lower-case hex string of the same hash does not
                // match.
                if (pmd5 == "" || pmd5Server == pmd5)
                {
                    try
                    {
                        FileStream fs = new FileStream(fp, FileMode.Open);
                        long len = fs.Length;
                        string mesender = "GetUserPiImageFile|" + pid + "|" + len.ToString() + "|LLQQ|";
                        byte[] fbuf = new byte[4096];
                        byte[] bsend;
                        bsend = Encoding.Default.GetBytes(mesender);
                        sock.Send(bsend, bsend.Length, SocketFlags.None);
                        int fileSendNum = 0;
                        fbuf = new byte[4096];
                        fileSendNum = fs.Read(fbuf, 0, fbuf.Length);
                        while (fileSendNum > 0)
                        {
                            sock.Send(fbuf, fileSendNum, SocketFlags.None);
                            fileSendNum = fs.Read(fbuf, 0, fbuf.Length);
                        }
                        fs.Close(); fs.Dispose(); r = true;
                    }
                    catch (Exception sysy)
                    {
                        lasterror = sysy.Message;
                    }
                }
                else lasterror = "校验码不正确!";//不是done失败了,请求端要知道,这很重要.
            }
            else
            {
                lasterror = "没有找到文件!";  //不是done失败了,请求端要知道,这很重要.

            }
            return r;
        }
        // 用户发送自己手签名的图像 0x99
        internal static void GetPiImageFile(string pid, string uid, long filesize, Socket send, byte[] dat, int datsize)
        {
            // Stores an uploaded signature image as Pis.<uid>.<pid>.0x99, the same name
            // SendUserPiImageFile reads. It uses the same header offset and receive-until-zero
            // loop as GetFile. The directory is created if missing, and an existing image is
            // overwritten.
            if (!IsFileName(pid) || !IsFileName(uid)) return;
            string dir = staticApp.GetUserUsbKeyFileDir();
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
            string filepath = dir + @"\" + @"Pis." + uid + "." + pid + ".0x99";
            FileStream fs = null;
            try
            {
                int kidx = staticApp.FindKeyEndFromByteArray(dat);
                fs = new FileStream(filepath, FileMode.Create);
                if (kidx != 0 && kidx < datsize) fs.Write(dat, kidx, datsize - kidx);//不足4096,两个秘钥一起实现
                byte[] fbuf = new byte[4096];
                int fileReceiveNum = 0;
                long filesendr = 0;
                try
                {
                    fileReceiveNum = send.Receive(fbuf, fbuf.Length, SocketFlags.None);//bytes会阻塞等待,但是为0就是Sava终止,但不知正常还是异常
                    while (fileReceiveNum > 0)
                    {
                        fs.Write(fbuf, 0, fileReceiveNum);
                        filesendr += fileReceiveNum;
                        fileReceiveNum = send.Receive(fbuf, fbuf.Length, SocketFlags.None);
                    }
                }
                catch { }
                fs.Close(); fs.Dispose();
            }
            catch { if (fs != null) fs.Close(); }
        }

        /// <summary>
        /// 客户端上传会议记录文件
        /// </summary>
        /// <param name="dd"></param>
        /// <param name="fsend"></param>
        /// <param name="dat"></param>
        /// <param name="readsize"></param>
        internal static bool GetTalkFile(string[] dd, Socket fsend, byte[] dat, int readsize)
        {
            // dd[1] names the meeting subdirectory and dd[2] the file id. dd[3] and dd[4] go into
            // the .I side file, and dd[5] is the expected length. The body is written to <id>.TLK.
            // If fewer bytes than the expected length arrive, the file is deleted and the call
            // fails: expecting 10000 and receiving 8192 fails, while receiving more than expected
            // passes. The .I file is written only after a complete body.
            int kidx = staticApp.FindKeyEndFromByteArray(dat);
            bool fl = false;
            if (!IsFileName(dd[1]) || !IsFileName(dd[2])) { lasterror = "文件名不正确!"; return fl; }
            string fp = staticApp.GetTalkFileDir() + dd[1] + @"\";
            string fpp = fp;
            if (!Directory.Exists(fp)) Directory.CreateDirectory(fp);

            fp = fp + dd[2] + ".TLK";
            fpp = fpp + dd[2] + ".I";

            try
            {
                // The length is parsed before the file is created, so a non-numeric dd[5] fails
                // without leaving a file behind.
                int len = int.Parse(dd[5]);//长度
                FileStream fs = new FileStream(fp, FileMode.Create);
                byte[] fbuf = new byte[4096];
                int fileReceiveNum = 0;
                long filesendr = 0;
                if (kidx != 0 && readsize > kidx) fs.Write(dat, kidx, readsize - kidx);//不足4096,两个秘钥一起实现
                try
                {
                    fileReceiveNum = fsend.Receive(fbuf, fbuf.Length, SocketFlags.None);//bytes会阻塞等待,但是为0就是Sava终止,但不知正常还是异常
                    while (fileReceiveNum > 0)
                    {
                        fs.Write(fbuf, 0, fileReceiveNum);
                        filesendr += fileReceiveNum;
                        fileReceiveNum = fsend.Receive(fbuf, fbuf.Length, SocketFlags.None);
                    }
                }
                catch { }
                long got = fs.Length;
                fs.Close(); fs.Dispose();
                if (got < len) { File.Delete(fp); lasterror = "文件接收不完整!"; return fl; }
                string messender = dd[2] + "|" + dd[3] + "|" + dd[4] + "|";//会议ID,文件ID,文件名 
                // The .I file holds "id|dd[3]|dd[4]|", which SendTalkFile splits to rebuild its
                // header.
                staticFile.SaveFile(fpp, Encoding.Default.GetBytes(messender), true);
                fl = true;
            }
            catch (Exception xx2) { lasterror = xx2.Message; }
            return fl;
        }

        /// <summary>
        /// Both the .TLK body and its .I side file must exist. The header is built from the first
        /// three '|' fields of the .I file, then the body length and LLQQ, and the body follows in
        /// 4096-byte blocks. For .I content "a|b|c|", the split gives four parts with an empty last
        /// one, and only a, b and c are used.
        /// </summary>
        internal static bool SendTalkFile(string talkID, string fID, Socket sock)
        {
            bool fl = false;
            if (!IsFileName(talkID) || !IsFileName(fID)) { lasterror = "部分文件不存在!"; return fl; }
            string ft = staticApp.GetTalkFileDir() + talkID + @"\";
            string ftT = ft;
            if (!Directory.Exists(ft)) { lasterror = "没有会议目录!"; return fl; }
            ft = ft + fID + ".TLK";
            ftT = ftT + fID + ".I";
            if (!File.Exists(ft) || !File.Exists(ftT)) { lasterror = "部分文件不存在!"; return fl; }
            try
            {
                string fsx = staticFile.ReadFile(ftT);
                string[] fs = fsx.Split('|');
                FileStream fsend = new FileStream(ft, FileMode.Open);
                long flen = fsend.Length;
                string mesender = "GetTalkFile|" + fs[0] + "|" + fs[1] + "|" + fs[2] + "|" + flen.ToString() + "|LLQQ|";//回复状态
                sock.Send(Encoding.Default.GetBytes(mesender), SocketFlags.None);
                byte[] fbuf = new byte[4096];
                int fileSendNum = 0;
                fileSendNum = fsend.Read(fbuf, 0, fbuf.Length);
                while (fileSendNum > 0)
                {
                    sock.Send(fbuf, fileSendNum, SocketFlags.None);
                    fileSendNum = fsend.Read(fbuf, 0, fbuf.Length);
                }
                fsend.Close(); fsend.Dispose();
                fl = true;
            }
            catch (Exception xx) { lasterror = xx.Message; }
            return fl;



        }



        internal static bool SendUserUsbKeyFile(Socket sock, string uid, string kid)
        {
            bool fl = false;
            // The USB-key image is named img.<uid>.<kid>.0x88 in the same directory as the
            // signature images. The reply header carries uid, not kid.
            string fp = staticApp.GetUserUsbKeyFileDir() + @"img.";
            fp = fp + uid + "." + kid + ".0x88";
            if (IsFileName(uid) && IsFileName(kid) && File.Exists(fp))
            {
                try
                {
                    FileStream fs = new FileStream(fp, FileMode.Open);
                    long len = fs.Length;
                    string mesender = "GetUsbKeyFile|" + uid + "|" + len.ToString() + "|LLQQ|";
                    byte[] fbuf = new byte[4096];
                    byte[] bsend;
                    bsend = Encoding.Default.GetBytes(mesender);
                    sock.Send(bsend, bsend.Length, SocketFlags.None);
                    int fileSendNum = 0;
                    fbuf = new byte[4096];
                    fileSendNum = fs.Read(fbuf, 0, fbuf.Length);
                    while (fileSendNum > 0)
                    {
                        sock.Send(fbuf, fileSendNum, SocketFlags.None);
                        fileSendNum = fs.Read(fbuf, 0, fbuf.Length);
                    }
                    fs.Close(); fs.Dispose();
                    fl = true;
                }
                catch (Exception sysy)
                {
                    // Unlike most methods here, the messages written to lasterror by this method
                    // begin with "Error|".
                    lasterror = "Error|" + sysy.Message;
                }
            }
            else
            {
                lasterror = "Error|没有找到文件!";
            }
            return fl;
        }

        //创建客户端批示记录
        internal static bool CreateFilePiData(string[] dddata)
        {
            // dddata[3] holds the annotation split on backticks as pid, fid, ptype, fname,
            // pdatetime, puid, partenuid, nextuid, pinum, pdata, pend, pfback, pipic, pfMd5,
            // pUsbKey, pMd5. The insert below uses the same order. GetFilePisData returns the
            // fields in this order too.
            string[] datas = dddata[3].Split('`');
            DataTable xdt = staticApp.Conn.Rt("select * from filepislib where fid='" + SqlStr(datas[1]) + "' order by pinum");
            DataRow fdr = staticApp.Conn.Rr("select * from fileslib where fid='" + SqlStr(datas[1]) + "'");
            if (xdt == null) { lasterror = staticApp.Conn.LastErrorString; return false; }
            int SsyJL = 0;
            if (xdt != null && xdt.Rows.Count > 0) SsyJL = xdt.Rows.Count;
            // The server sets the sequence number. With two annotations already stored, pinum
            // becomes 2 whatever the client sent, and fpisum is later set to 3. int.Parse still
            // runs first, so a non-numeric pinum throws.
            if (!(int.Parse(datas[8]) == SsyJL)) datas[8] = SsyJL.ToString();

            bool fl = true;
            // A pid already used by an annotation of this file rejects the call before anything is
            // written.
            for (int i = 0; i < xdt.Rows.Count; i++)
            {
                if (xdt.Rows[i]["pid"].ToString().Trim() == datas[0])
                {
                    lasterror = "批文号重复，请重试!"; fl = false; break;
                }
            }
            if (!fl) return false;
            string sqlins = "insert into filepislib (pid,fid,ptype,fname,pdatetime,puid,partenuid,nextuid,pinum,pdata,pend,pfback,pipic,pfMd5,pUsbKey,pMd5) values ('" + SqlStr(datas[0]) + "','" + SqlStr(datas[1]) + "',";
            sqlins += "'" + SqlStr(datas[2]) + "','" + SqlStr(datas[3]) + "',"; //如果插入记录的字段要加'空格',这里的顺序一定要与数据库表的字段一致，主键放最左，
            sqlins += "'" + SqlStr(datas[4]) + "','" + SqlStr(datas[5]) + "',";
            sqlins += "'" + SqlStr(datas[6]) + "','" + SqlStr(datas[7]) + "'," + datas[8] + ",";
            sqlins += "'" + SqlStr(datas[9]) + "',";//pData
            sqlins += "'" + SqlStr(datas[10]) + "','" + SqlStr(datas[11]) + "',";
            sqlins += "'" + SqlStr(datas[12]) + "',";
            sqlins += "'" + SqlStr(datas[13]) + "',";
            sqlins += "'" + SqlStr(datas[14]) + "','" + SqlStr(datas[15]) + "')";//都去掉了空格

            // After the insert, the annotator's NewNotPiFile link becomes MyPiFile. Links of users
            // named as parent in earlier annotations move from MyPiFile to MyPiUpdateFile. The
            // next user gets a NewNotPiFile link if they lack one, and fpisum is set. These
            // follow-up Run results are ignored, so only a duplicate pid or a failed insert
            // returns false.
            if (staticApp.Conn.Run(sqlins))
            {
                string sqlupdates = "update dirfileslib set did='MyPiFile' where fid='" + SqlStr(datas[1]) + "' and uid='" + SqlStr(datas[5]) + "' and did='NewNotPiFile'";
                staticApp.Conn.Run(sqlupdates);
                for (int i = 0; i < xdt.Rows.Count; i++)
                {
                    string upar = xdt.Rows[i]["partenuid"].ToString().Trim();
                    if (upar != "")
                    {
                        sqlupdates = "update dirfileslib set did='MyPiUpdateFile' where fid='" + SqlStr(datas[1]) + "' and uid='" + SqlStr(upar) + "' and did='MyPiFile'";
                        staticApp.Conn.Run(sqlupdates);
                    }
                }
                if (datas[7].Trim() != "")
                {
                    if (staticApp.Conn.Rk("select * from dirfileslib where did='NewNotPiFile' and uid='" + SqlStr(datas[7]) + "' and fid='" + SqlStr(datas[1]) + "'", "fid") == "")
                    {
                        sqlupdates = "insert into  dirfileslib (lid,did,fid,uid,state) values ('" + Guid.NewGuid().ToString() + "','NewNotPiFile','" + SqlStr(datas[1]) + "','" + SqlStr(datas[7]) + "','true')";
                        staticApp.Conn.Run(sqlupdates);
                    }
                }
                sqlupdates = "update fileslib set fpisum=" + (SsyJL + 1).ToString() + " where fid='" + SqlStr(datas[1]) + "'";
                staticApp.Conn.Run(sqlupdates);
                // When pfback is true, the body is copied to <pUsbKey>\<pid>.0x00 in the files
                // directory. A copy failure sets lasterror but still returns true. bool.Parse
                // throws on pfback values other than True or False, and this happens after the
                // insert has been made.
                if (bool.Parse(datas[11]) && IsFileName(datas[14]) && IsFileName(datas[0]) && IsFileName(datas[1]))
                {
                    string newpath = staticApp.GetFilesDir() + "\\" + datas[14] + "\\";
                    if (!Directory.Exists(newpath)) Directory.CreateDirectory(newpath);
                    newpath = newpath + datas[0] + ".0x00";
                    string filepath = staticApp.GetFilesDir() + "\\" + datas[1] + ".0xFF";
                    try
                    {
                        File.Copy(filepath, newpath);
                    }
                    catch (Exception xt) { lasterror = xt.Message; }
                }
            }
            else { lasterror = staticApp.Conn.LastErrorString; fl = false; }
            xdt.Dispose();
            return fl;

        }

        /// <summary>
        /// Returns the uUsbKey column for uid exactly as staticApp.Conn.Rk yields it, with no
        /// trimming or check.
        /// </summary>
        internal static string GetUserUsbKey(string uid)
        {
            string xx = staticApp.Conn.Rk("select * from userlib where uid='" + SqlStr(uid) + "'", "uUsbKey");
            return xx;
        }


        /// <summary>
        /// Returns every annotation of the file ordered by pinum. Each row is its 16 fields,
        /// trimmed and joined with backticks, with a trailing backtick. Rows are joined with
        /// commas. No rows gives "" and sets lasterror.
        /// </summary>
        internal static string GetFilePisData(string fid, string uid)
        {
            DataTable dt = staticApp.Conn.Rt("Select * from filepislib where fid='" + SqlStr(fid) + "' order by pinum");
            if (dt == null || dt.Rows.Count <= 0) { lasterror = "没有人批示过此文件!"; return ""; }
            string rezXX = "";
            string drez = "";
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                drez = dt.Rows[i]["pid"].ToString().Trim() + "`" +
                dt.Rows[i]["fid"].ToString().Trim() + "`" +
                dt.Rows[i]["ptype"].ToString().Trim() + "`" +
                dt.Rows[i]["fname"].ToString().Trim() + "`" +
                dt.Rows[i]["pdatetime"].ToString().Trim() + "`" +
                dt.Rows[i]["puid"].ToString().Trim() + "`" +
                dt.Rows[i]["partenuid"].ToString().Trim() + "`" +
                dt.Rows[i]["Nextuid"].ToString().Trim() + "`" +
                dt.Rows[i]["piNum"].ToString().Trim() + "`" +
                dt.Rows[i]["Pdata"].ToString().Trim() + "`" +
                dt.Rows[i]["pend"].ToString().Trim() + "`" +
                dt.Rows[i]["pfback"].ToString().Trim() + "`" +
                dt.Rows[i]["piPic"].ToString().Trim() + "`" +
                dt.Rows[i]["pfMd5"].ToString().Trim() + "`" +
                 dt.Rows[i]["pUsbKey"].ToString().Trim() + "`" +
                 dt.Rows[i]["pMd5"].ToString().Trim() + "`";
                if (rezXX == "") rezXX = drez; else rezXX += "," + drez;
                drez = "";
            }
            dt.Dispose();
            return rezXX;
        }

        //删除指定记录的文件实体
        internal static bool DeleteTalkFile(string guid, string fid)
        {
            // Deletes both the .TLK body and the .I side file of one meeting file. File.Delete
            // does nothing when a file is missing, so missing files still return true. An
            // exception from either delete returns false with its message.
            if (!IsFileName(guid) || !IsFileName(fid)) { lasterror = "文件名不正确!"; return false; }
            string afilepath = staticApp.GetTalkFileDir() + guid + "\\" + fid;
            try
            {
                File.Delete(afilepath + ".TLK");
                File.Delete(afilepath + ".I");
                return true;
            }
            catch (Exception sd) { lasterror = sd.Message; return false; }
        }

        internal static string DeleteFileFromDir(string p)
        {
            // Empties directory p of its top-level files and then deletes the directory itself.
            // DirectoryInfo.Delete without recursion fails if subdirectories or undeleted files
            // remain. Each error message is collected on its own line. A directory that does not
            // exist gives "".
            DirectoryInfo dir = new DirectoryInfo(p);
            string rezstr = "";
            if (!dir.Exists) return rezstr;
            FileInfo[] fs = dir.GetFiles();
            if (fs.Length <= 0) rezstr = "没有要清理的文件！";
            else
                foreach (FileInfo fi in fs)
                {
                    try
                    {
                        fi.Delete();
                    }
                    catch (Exception xxa) { rezstr = rezstr + "\r\n" + xxa.Message; }
                }
            try { dir.Delete(); }
            catch (Exception xxa) { rezstr = rezstr + "\r\n" + xxa.Message; }
            if (rezstr == "") rezstr = "顺利清场！"; else rezstr = "部分无法清理:\r\n" + rezstr;
            return rezstr;
        }

        internal static bool ReNameClientDir(string did, string newname, string uid)
        {
            // Ownership is checked with a parameterized query. Only when uid owns did are the
            // folder's name and the bootname of its child folders both updated. Single & runs both
            // updates.
            DataTable odt = staticApp.Conn.Rt("select did from dirslib where did=@p0 and uid=@p1", did, uid);
            if (odt == null || odt.Rows.Count == 0) return false;
            string sql = "update dirslib set dname='" + SqlStr(newname) + "' where did='" + SqlStr(did) + "'";
            string sql2 = "update dirslib set bootname='" + SqlStr(newname) + "' where bootid='" + SqlStr(did) + "'";
            return (staticApp.Conn.Run(sql) & staticApp.Conn.Run(sql2));
        }


        internal static bool GetEmailFile(string[] dd, Socket fsend, byte[] dat, int readsize)
        {
            // Receives a mail body into <eid>.MAL, with dd[1] as the mail id and dd[2] as the
            // expected length. It follows the same header offset, receive loop and short-length
            // check as GetTalkFile. In the exception path fs may still be null. The inner try
            // absorbs the resulting exception from Close.
            int kidx = staticApp.FindKeyEndFromByteArray(dat);
            bool fl = false;
            if (!IsFileName(dd[1])) { lasterror = "文件名不正确!"; return fl; }
            string fp = staticApp.GetEmailFileDir() + dd[1] + ".MAL";
            FileStream fs = null;
            try
            {
                int len = int.Parse(dd[2]);//长度
                fs = new FileStream(fp, FileMode.Create);
                byte[] fbuf = new byte[4096];
                int fileReceiveNum = 0;
                long filesendr = 0;
                if (kidx != 0 && readsize > kidx) fs.Write(dat, kidx, readsize - kidx);//不足4096,两个秘钥一起实现
                try
                {
                    fileReceiveNum = fsend.Receive(fbuf, fbuf.Length, SocketFlags.None);//bytes会阻塞等待,但是为0就是Sava终止,但不知正常还是异常
                    while (fileReceiveNum > 0)
                    {
                        fs.Write(fbuf, 0, fileReceiveNum);
                        filesendr += fileReceiveNum;
                        fileReceiveNum = fsend.Receive(fbuf, fbuf.Length, SocketFlags.None);
                    }
                }
                catch { }
                long got = fs.Length;
                fs.Close(); fs.Dispose();
                if (got < len) { File.Delete(fp); lasterror = "文件接收不完整!"; return fl; }
                fl = true;
            }
            catch (Exception xx2)
            {
                lasterror = xx2.Message;
                try { fs.Close(); fs.Dispose(); }
                catch { }
            }
            return fl;
        }

        /// <summary>
        /// Saves or sends a mail depending on state. "TEMP" saves a draft, "SEND" sends a new mail,
        /// and "TEMPSEND" sends a stored draft. Any other state returns false without setting
        /// lasterror. info fields are: 2 sender, 3 comma-separated recipients, 4 date, 5 title, 6
        /// edeng, 7 etype, 8 epw, 9 epassword, 10 attachment count, 11 attachment names. Both TEMP
        /// and SEND need at least 12 entries.
        /// </summary>
        internal static bool SendEmail(string eid, string[] info, string state)

        {
            string sql = "";
            bool flag = false;
            if (state == "TEMP")
            {
                if (info.Length < 12) return false;
                // If this sender already has the eid as a draft, its EmailLib row, its draft entry
                // and its .MAL body are all removed before the new insert. So when a draft is
                // saved again, a body uploaded for that eid before this call is deleted.
                string eeid = staticApp.Conn.Rk("select * from EmailTEMPLib where eid='" + SqlStr(eid) + "' and uid='" + SqlStr(info[2].Trim()) + "'", "elID");//客户端保存多次,就更新多次.
                if (eeid != "")
                {
                    //客户端保存多次,就更新多次.
                    staticApp.Conn.Run("delete from emailLib where eid='" + SqlStr(eid) + "'");
                    staticApp.Conn.Run("delete from EmailTEMPLib where eid=@p0", eid);
                    if (IsFileName(eid)) File.Delete(staticApp.GetEmailFileDir() + eid + ".MAL");
                }
                if (staticApp.Conn.Run("insert into EmailTEMPLib(elid,eid,uid) values ('El" + Guid.NewGuid().ToString() + "','" + SqlStr(eid) + "','" + SqlStr(info[2].Trim()) + "')"))
                {
                    sql = "insert into EmailLib(eid,edate,etitle,esender,estate,egeter,efjnum,efjnamelist,etype,edeng,epw,epassword,edemo,efile)  values ('" + SqlStr(eid) + "','" + SqlStr(info[4].Trim())
                         + "','" + SqlStr(info[5]) + "','" + SqlStr(info[2].Trim()) + "','" + state + "','" + SqlStr(info[3].Trim()) + "'," + SqlNumber(info[10]) + ",'" + SqlStr(info[11]) + "','" + SqlStr(info[7])
                         + "','" + SqlStr(info[6]) + "','" + SqlStr(info[8]) + "','" + SqlStr(info[9].Trim()) + "','','')";
                    if (staticApp.Conn.Run(sql))
                    {
                        flag = true;
                    }
                    else { lasterror = staticApp.Conn.LastErrorString; flag = false; }
                }
                else { lasterror = staticApp.Conn.LastErrorString; flag = false; }
            }
            else if (state == "SEND")
            {
                if (info.Length < 12) return false;
                string eeid = staticApp.Conn.Rk("select * from EmailTEMPLib where eid='" + SqlStr(eid) + "' and uid='" + SqlStr(info[2].Trim()) + "'", "elID");//客户端保存多次,就更新多次.
                // Splitting on ',' sets getnum to the number of recipients, for example "u2,u3"
                // gives 2. Each recipient then gets one EmailNOREADLib row, with a 100 ms pause
                // between inserts.
                string[] users = info[3].Split(',');
                if (eeid != "")
                {
                    //客户端保存多次,就更新多次.
                    staticApp.Conn.Run("delete from emailTEMPLib where eid='" + SqlStr(eid) + "'");
                    staticApp.Conn.Run("delete from emailLib where eid='" + SqlStr(eid) + "'");
                    if (IsFileName(eid)) File.Delete(staticApp.GetEmailFileDir() + eid + ".MAL");
                }
                if (staticApp.Conn.Run("insert into EmailSENDLib(elid,eid,uid,eDate) values ('El" + Guid.NewGuid().ToString() + "','" + SqlStr(eid) + "','" + SqlStr(info[2].Trim()) + "','" + DateTime.Now.ToString() + "')"))
                {
                    sql = "insert into EmailLib(eid,edate,etitle,esender,estate,egeter,efjnum,efjnamelist,etype,edeng,epw,epassword,edemo,efile,getnum)  values ('" + SqlStr(eid) + "','" + SqlStr(info[4].Trim())
                              + "','" + SqlStr(info[5]) + "','" + SqlStr(info[2].Trim()) + "','" + state + "','" + SqlStr(info[3].Trim()) + "'," + SqlNumber(info[10]) + ",'" + SqlStr(info[11]) + "','" + SqlStr(info[7])
                              + "','" + SqlStr(info[6]) + "','" + SqlStr(info[8]) + "','" + SqlStr(info[9].Trim()) + "','','',"+users.Length.ToString()+")";
                    if (staticApp.Conn.Run(sql))
                    {
                        flag = true;
                        for (int i = 0; i < users.Length; i++)
                        {
                            flag &= staticApp.Conn.Run("insert into EmailNOREADLib(elid,eid,uid,eDate) values ('El" + Guid.NewGuid().ToString() + "','" + SqlStr(eid) + "','" + SqlStr(users[i].Trim()) + "','" + DateTime.Now.ToString() + "')");
                            Thread.Sleep(100);
                        }
                    }
                    else { lasterror = staticApp.Conn.LastErrorString; flag = false; }
                }
                else { lasterror = staticApp.Conn.LastErrorString; flag = false; }
            }
            else if (state == "TEMPSEND")//发送草稿箱邮件
            {
                // Sends a stored draft to the recipients saved in egeter. String.Split always
                // returns at least one element, so the length check passes even for an empty
                // egeter, and one row with an empty uid is then inserted.
                DataRow dtr = staticApp.Conn.Rr("select * from EmailLib where eid='" + SqlStr(eid) + "'");
                if (dtr == null)
                {
                    lasterror = staticApp.Conn.LastErrorString; flag = false;
                }
                else
                {
                    string getuser = dtr["egeter"].ToString().Trim();
                    string[] users = getuser.Split(',');
                    if (users.Length > 0)
                    {
                        flag = true;
                        for (int i = 0; i < users.Length; i++)
                        {
                            flag &= staticApp.Conn.Run("insert into EmailNOREADLib(elid,eid,uid,eDate) values ('El" + Guid.NewGuid().ToString() + "','" + SqlStr(eid) + "','" + SqlStr(users[i].Trim()) + "','" + DateTime.Now.ToString() + "')");
                            Thread.Sleep(100);
                        }
                        // The state becomes SEND and getnum becomes the recipient count. After the
                        // EmailSENDLib row for the sender is added, the draft entry is removed.
                        flag &= staticApp.Conn.Run("update EmailLib set estate='SEND',getnum=@p0 where eid=@p1", users.Length, eid);
                        if (staticApp.Conn.Run("insert into EmailSENDLib(elid,eid,uid,edate) values ('El" + Guid.NewGuid().ToString() + "','" + SqlStr(eid) + "','" + SqlStr(dtr["esender"].ToString().Trim()) + "','" + DateTime.Now.ToString() + "')"))
                        {
                            staticApp.Conn.Run("delete from EmailTEMPLib where eid='" + SqlStr(eid) + "'");
                        }
                        else { lasterror = staticApp.Conn.LastErrorString; flag = false; }
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// 获取某个文件夹中的所有邮件
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        internal static bool GetMailList(string uid, string state, out string rezout, int page)
        {
            string sql = "";
            rezout = "|0<.L.>0";
            // The folder table name is Email + the upper-cased, trimmed state with
            // non-alphanumerics removed + Lib, so "send" reads EmailSENDLib. Rows are ordered by
            // edate descending.
            sql = "select * from Email" + SqlName(state.ToUpper().Trim()) + "Lib where uID='" + SqlStr(uid) + "' order by edate desc";
            DataTable dtt = staticApp.Conn.Rt(sql);
            // An empty folder returns true with rezout already set to the empty-page reply
            // "|0<.L.>0".
            if (dtt == null || dtt.Rows.Count <= 0) return true;
            int npage = 0;
            string rezstr = "";
            int jls = staticApp.GetFileListPageSize();
            // Pages start at 0. With 25 rows and a page size of 10, npage is 2. Page 2 takes rows
            // 20 to 24 (datum 30 is capped at 25), and page 3 fails the check below and returns
            // false.
            npage = dtt.Rows.Count / jls;
            string[] fileids;//这一页的内容
            if (dtt.Rows.Count > jls * page)
            {
                int idx = page * jls;
                int datum = idx + jls;
                if (datum >= dtt.Rows.Count) datum = dtt.Rows.Count;
                int count = datum - idx;
                fileids = new string[count];
                for (int i = 0; i < count; i++)
                {
                    fileids[i] = dtt.Rows[idx + i]["eID"].ToString().Trim();
                }
            }
            else return false;//完全超过了最大条目
            dtt.Clear(); dtt.Dispose();
            for (int i = 0; i < fileids.Length; i++)
            {
                DataRow dtx = staticApp.Conn.Rr("select * from EmailLib where eid='" + SqlStr(fileids[i]) + "'");
                // A folder entry whose EmailLib row is missing becomes an empty record instead of
                // being dropped, so the record count matches the page.
                if (dtx == null) fileids[i] = "";
                else
                {
                    string[] dds = new string[]{
                        dtx["eid"].ToString().Trim(),
                        dtx["edate"].ToString().Trim(),
                        dtx["etitle"].ToString().Trim(),
                        dtx["esender"].ToString().Trim(),
                        dtx["egeter"].ToString().Trim(),
                        dtx["efjnum"].ToString().Trim(),
                        dtx["epw"].ToString().Trim(),
                        dtx["epassword"].ToString().Trim(),
                        dtx["etype"].ToString().Trim(),
                        dtx["edeng"].ToString().Trim()
                    };
                    fileids[i] = String.Join("<.L.>", dds);
                }
            }
            // Records are joined with "<.R.>" and fields with "<.L.>", followed by
            // "|page<.L.>npage".
            rezstr = String.Join("<.R.>", fileids);
            string jlrez = page.ToString() + "<.L.>" + npage.ToString();
            rezstr = rezstr + "|" + jlrez;
            rezout = rezstr;
            return true;
        }

        internal static bool SendEMailFile(string uid, string eid, Socket sock)
        {
            bool fl = false;
            string fp = staticApp.GetEmailFileDir() + eid + ".MAL";
            if (!IsFileName(eid) || !File.Exists(fp)) { lasterror = "邮件文件不存在!"; return fl; }
            DataTable edt = staticApp.Conn.Rt("select esender,egeter from EmailLib where eid=@p0", eid);
            // The body goes only to the sender or to a uid listed in egeter. Spaces are removed
            // before splitting, so "u2, u3" matches u3.
            if (edt == null || edt.Rows.Count == 0 || (edt.Rows[0]["esender"].ToString().Trim() != uid
                && Array.IndexOf(edt.Rows[0]["egeter"].ToString().Replace(" ", "").Split(','), uid) < 0)) { lasterror = "不是自己的邮件!"; return fl; }
            FileStream fsend = null;
            try
            {
                fsend = new FileStream(fp, FileMode.Open);
                long flen = fsend.Length;
                string mesender = "GetEMailFile|" + eid + "|" + flen.ToString() + "|LLQQ|";//回复状态
                sock.Send(Encoding.Default.GetBytes(mesender), SocketFlags.None);
                byte[] fbuf = new byte[4096];
                int fileSendNum = 0;
                fileSendNum = fsend.Read(fbuf, 0, fbuf.Length);
                while (fileSendNum > 0)
                {
                    sock.Send(fbuf, fileSendNum, SocketFlags.None);
                    fileSendNum = fsend.Read(fbuf, 0, fbuf.Length);
                }
                fsend.Close(); fsend.Dispose(); fsend = null;
                fl = true;
            }
            catch (Exception xx) { lasterror = xx.Message; try { fsend.Close(); fsend.Dispose(); } catch { } }
            return fl;
        }


        /// <summary>
        /// For any state other than DEL, each listed mail goes to the trash: an EmailDELLib row is
        /// added, and only if that succeeds is the user's row removed from Email&lt;state&gt;Lib.
        /// Here state is used as given apart from SqlName, so its case must already match the table
        /// name. For DEL, the mail is purged from this user's trash, and the method always returns
        /// true.
        /// </summary>
        internal static bool DeleteEmail(string uid, string state, string IDlist)
        {

            string[] ids = IDlist.Split(',');
            if (ids.Length <= 0) return true;
            string eSql;
            int x;
            if (state != "DEL")
            {
                eSql = "";
                for (int i = 0; i < ids.Length; i++)
                {
                    eSql = "insert into EmailDELLib (elid,eid,uid,edate) values ('El" + Guid.NewGuid().ToString() + "','" + SqlStr(ids[i]) + "','" + SqlStr(uid) + "','" + DateTime.Now.ToString() + "')";
                    if (staticApp.Conn.Run(eSql))
                    {
                        staticApp.Conn.Run("delete from Email" + SqlName(state) + "Lib where eid='" + SqlStr(ids[i]) + "' and uid='" + SqlStr(uid) + "'");
                    }

                }

            }
            else
            {
                for (int i = 0; i < ids.Length; i++)
                {
                    //发送者删除的不减其他人人数,接收者删除,就减(只减一次),全部删除也只减一次
                    x = int.Parse("0" + staticApp.Conn.Rk("select * from emaillib where eid='" + SqlStr(ids[i]) + "'", "getnum"));
                    DataTable sdt = staticApp.Conn.Rt("select esender from emaillib where eid=@p0", ids[i]);
                    bool bySender = sdt != null && sdt.Rows.Count > 0 && sdt.Rows[0]["esender"].ToString().Trim() == uid;
                    // A purge by the sender never changes getnum. For a recipient, getnum above 1
                    // is decreased. At 1 or 0 the mail row and its .MAL body are deleted, so with
                    // getnum 2 the second recipient purge removes the mail.
                    if (staticApp.Conn.Run("delete from EmailDELLib where eid='" + SqlStr(ids[i]) + "' and uid='" + SqlStr(uid) + "'") && !bySender)
                    {
                        if (x > 1) staticApp.Conn.Run("update emaillib set GetNum=getnum-1 where eid='" + SqlStr(ids[i]) + "'");
                        else
                        {

                            if (staticApp.Conn.Run("delete from  emaillib  where eid='" + SqlStr(ids[i]) + "'"))
                            {
                                try
                                {
                                    if (IsFileName(ids[i])) File.Delete(staticApp.GetEmailFileDir() + ids[i] + ".MAL");
                                }
                                catch { }
                            }

                        }
                    }
                }
            }
            return true;
        }

        internal static bool SaveGongGaoRead(string ggid, string uid)
        {
            // Moves one notice from unread to read for the user. The result reflects only the
            // insert into GongGaoReadLib, not the delete.
            staticApp.Conn.Run("delete from GongGaoNoReadLib where gid='" + SqlStr(ggid) + "' and uid='" + SqlStr(uid) + "'");
            return staticApp.Conn.Run("insert into GongGaoReadLib (gid,uid,Gdate) values ('" + SqlStr(ggid) + "','" + SqlStr(uid) + "','" + System.DateTime.Now.ToString() + "')");
        }

        internal static bool ChangePassword(string uid, string old, string pw)
        {
            // The password changes only when the user row exists, its trimmed uid equals uid, the
            // trimmed stored upass equals old, and pw differs from old. Each failed check sets its
            // own lasterror message.
            DataRow dt = staticApp.Conn.Rr("Select * from userlib where uid='" + SqlStr(uid) + "'");
            if (dt == null) { staticSystem.lasterror = "没有用户！"; return false; }
            if (dt["uid"].ToString().Trim() != uid) { staticSystem.lasterror = "非法用户!"; return false; }
            if (dt["upass"].ToString().Trim() != old) { staticSystem.lasterror = "密码不正确!"; return false; }
            if (pw == old) { staticSystem.lasterror = "密码相同，不用修改!"; return false; }
            return staticApp.Conn.Run("update userlib set upass='"+SqlStr(pw)+"' where uid='"+SqlStr(uid)+"'");
        }
    }
}
