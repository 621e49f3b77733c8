using System;
using System.IO;
using System.Text;

namespace PelleTro
{
    //设置文件与邮件文件的编码, 客户端 staticApi 与此相同
    internal static class staticApi
    {
        private static readonly byte[] key = Encoding.ASCII.GetBytes("PelleTro@ZALLETRA");

        /// <summary>
        /// Each UTF-8 byte is XORed with the repeating key and written as two uppercase hex digits,
        /// so 3 bytes give 6 characters. A null input gives "".
        /// </summary>
        internal static string JiaMi(string data)
        {
            if (data == null) return "";
            byte[] b = Encoding.UTF8.GetBytes(data);
            StringBuilder sb = new StringBuilder(b.Length * 2);
            for (int i = 0; i < b.Length; i++)
                sb.Append(((byte)(b[i] ^ key[i % key.Length])).ToString("X2"));
            return sb.ToString();
        }

        /// <summary>
        /// Inverse of JiaMi. The input is trimmed first. An odd length or a non-hex pair returns ""
        /// instead of throwing.
        /// </summary>
        internal static string JieMi(string data)
        {
            if (data == null) return "";
            data = data.Trim();
            if (data.Length % 2 != 0) return "";
            byte[] b = new byte[data.Length / 2];
            for (int i = 0; i < b.Length; i++)
            {
                if (!byte.TryParse(data.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out b[i])) return "";
                b[i] = (byte)(b[i] ^ key[i % key.Length]);
            }
            return Encoding.UTF8.GetString(b);
        }

        //本机磁盘标识
        internal static string GetHd()
        {
            // Uses the machine-id file where it exists, otherwise the machine name.
            string id = "/etc/machine-id";
            if (File.Exists(id)) return File.ReadAllText(id).Trim();
            return Environment.MachineName;
        }
    }

    internal static class staticDataBAK
    {
        internal static string mdbfile = "";
        internal static string logfile = "";
    }
}
