using System;
using System.IO;
using System.Text;

namespace ZALLETRA_Client
{
    //设置文件与邮件文件的编码, 与服务器的 staticApi 相同
    internal static class staticApi
    {
        /// <summary>
        /// This must match the server's key; changing it makes existing settings and mail files
        /// unreadable.
        /// </summary>
        private static readonly byte[] key = Encoding.ASCII.GetBytes("PelleTro@ZALLETRA");

        internal static string JiaMi(string data)
        {
            if (data == null) return "";
            byte[] b = Encoding.UTF8.GetBytes(data);
            StringBuilder sb = new StringBuilder(b.Length * 2);
            for (int i = 0; i < b.Length; i++)
                sb.Append(((byte)(b[i] ^ key[i % key.Length])).ToString("X2"));
            return sb.ToString();
        }

        internal static string JieMi(string data)
        {
            if (data == null) return "";
            data = data.Trim();
            // Odd-length or non-hex input returns "" rather than throwing.
            if (data.Length % 2 != 0) return "";
            byte[] b = new byte[data.Length / 2];
            for (int i = 0; i < b.Length; i++)
            {
                if (!byte.TryParse(data.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber, null, out b[i])) return "";
                b[i] = (byte)(b[i] ^ key[i % key.Length]);
            }
            return Encoding.UTF8.GetString(b);
        }

        internal static void PlaySound(string name)
        {
            string wav = staticApp.AppPath + name + ".wav";
            if (File.Exists(wav)) new System.Media.SoundPlayer(wav).Play();
            else System.Media.SystemSounds.Asterisk.Play();
        }
    }
}
