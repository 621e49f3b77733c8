using System;
using System.IO;

namespace ZALLETRA_Client
{
    internal static class StaticSafe
    {
        //与服务器 staticSystem.GetFileMd5 相同: 大写十六进制, 出错时为 Error
        internal static string GetFileMD5(FileStream fs)
        {
            // Hashes from the stream's current position to its end. fs is always closed here, even
            // on error, so callers must not use it afterwards.
            try
            {
                using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                    return BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", "");
            }
            catch
            {
                return "Error";
            }
            finally
            {
                fs.Close();
            }
        }
    }

    internal static class staticUpdate
    {
        //客户端的更新文件放在 Update 目录
        internal static bool Init()
        {
            // CreateDirectory does nothing if the folder already exists, so Init can run on every
            // start.
            Directory.CreateDirectory(staticApp.AppPath + "Update\\");
            return true;
        }
    }
}
