/*
 * Checks and writes the registration files under AppPath. LoadSetup decrypts Rss.0x00 with
 * staticApi.JieMi and checks its layout, date and fixed fields. It then checks that HDN.0xCC
 * equals staticApi.GetHd() and that the key stored in HDN.0xEE equals one rebuilt from the current
 * drive value. SaveSetup writes all these files in a matching layout. SetupOK holds the last
 * LoadSetup result.
 */
using System;
using System.Net;
using System.Text;
namespace PelleTro
{
	internal static class staticSetup
	{
		internal static bool SetupOK = false;

		/// <summary>
		/// Reading this property reruns the whole LoadSetup check each time.
		/// </summary>
		internal static bool FindSetupOK
		{
			get
			{
				return staticSetup.LoadSetup();
			}
		}

		internal static bool LoadSetup()
		{
			staticSetup.SetupOK = false;
			string text = staticFile.ReadFile(staticApp.AppPath + "Rss.0x00");
			if (text != "")
			{
				text = staticApi.JieMi(text);
			}
			// A valid record is exactly 30 characters, the same length SaveSetup builds.
			if (text.Length != 30)
			{
				return false;
			}
			if (text[0] != '`' || text[6] != '*' || text[8] != 's' || text[16] != 's' || text[18] != 'w')
			{
				return false;
			}
			// The last eight characters are yyyyMMdd. Insert(4) gives yyyy-MMdd, and Insert(7)
			// then gives yyyy-MM-dd for TryParse.
			string s = text.Substring(22).Insert(4, "-").Insert(7, "-");
			DateTime value;
			if (!DateTime.TryParse(s, out value))
			{
				return false;
			}
			// A record dated later than the current time is rejected.
			if (DateTime.Compare(DateTime.Now, value) < 0)
			{
				return false;
			}
			if (text.Substring(1, 4) != "llqq")
			{
				return false;
			}
			// The six characters at indexes 9 to 14 must equal staticFile.GetSystemData().
			if (text.Substring(9, 6) != staticFile.GetSystemData())
			{
				return false;
			}
			if (staticSetup.HardDiskSetup())
			{
				string b = staticSetup.ReadRegKey();
				string a = staticSetup.MakeRegKey();
				// Both keys must be non-empty and equal.
				bool result = b != "" && a != "" && a == b;
				staticSetup.SetupOK = result;
				return result;
			}
			return false;
		}

		private static bool HardDiskSetup()
		{
			string text = staticFile.ReadFile(staticApp.AppPath + "HDN.0xCC");
			string hd = staticApi.GetHd();
			return text != "" && hd != "" && hd == text;
		}

		internal static string ReadRegKey()
		{
			string path = staticApp.AppPath + "HDN.0xEE";
			string text = staticFile.ReadFile(path);
			// SaveSetup stores JiaMi of MakeRegKey() in this file, so the comparison in LoadSetup
			// holds only if JieMi restores that value.
			return staticApi.JieMi(text).ToUpper();
		}

		internal static string MakeRegKey()
		{
			string text = staticApi.JiaMi(staticApi.GetHd());
			if (text == "")
			{
				return "";
			}
			return staticSetup.GetRegKeyFromJiaMiString(text).ToUpper();
		}

		internal static string MakeRegKey(string hd)
		{
			if (hd == "")
			{
				return "";
			}
			string text = staticApi.JiaMi(hd);
			if (text == "")
			{
				return "";
			}
			return staticSetup.GetRegKeyFromJiaMiString(text).ToUpper();
		}

		private static string GetRegKeyFromJiaMiString(string jdd)
		{
			// num is the string length divided by 25, and every num-th character is kept with a
			// dash after each group of five. For example, a 50-character input gives num 2 and 25
			// characters, written as five groups that each end in a dash. An input shorter than 25
			// characters makes num zero, so i % num throws DivideByZeroException.
			int num = jdd.Length / 25;
			string text = "";
			int num2 = 0;
			for (int i = 0; i < jdd.Length; i++)
			{
				if (i % num == 0)
				{
					text += jdd[i];
					num2++;
					if (num2 == 5)
					{
						text += "-";
						num2 = 0;
					}
				}
			}
			return text;
		}

		internal static bool SaveSetup()
		{
			return staticSetup.SaveSetup(Dns.GetHostName());
		}

		internal static bool SaveSetup(string USR)
		{
			char[] array = new char[30];
			string text = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ01234567890_+-=!@#$%^&*()";
			int length = text.Length;
			// Seed 0 yields the same filler characters on every call. Next(length - 1) never picks
			// the last character of text.
			Random random = new Random(0);
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = text[random.Next(length - 1)];
			}
			array[0] = '`';
			array[6] = '*';
			array[8] = 's';
			array[16] = 's';
			array[18] = 'w';
			// Today's date fills indexes 22 to 29, which LoadSetup later parses and compares with
			// the current time.
			string text2 = DateTime.Today.ToString("yyyyMMdd");
			for (int j = 0; j < text2.Length; j++)
			{
				array[22 + j] = text2[j];
			}
			array[1] = 'l';
			array[2] = 'l';
			array[3] = 'q';
			array[4] = 'q';
			array[9] = 'p';
			array[10] = 'l';
			array[11] = 'o';
			array[12] = 's';
			array[13] = '1';
			array[14] = '3';
			string text3 = staticApp.AppPath + "Rss.0x00";
			string hd = staticApi.GetHd();
			// HDN.0xCC holds the raw drive value that HardDiskSetup compares. HDN.0xEE holds the
			// encrypted key that ReadRegKey reads back.
			staticFile.SaveFile(staticApp.AppPath + "HDN.0xCC", Encoding.Default.GetBytes(hd), true);
			string value = staticApi.JiaMi(staticSetup.MakeRegKey());
			staticFile.SaveFile(staticApp.AppPath + "HDN.0xEE", Encoding.Default.GetBytes(value), true);
			staticFile.SaveFile(staticApp.AppPath + "HDN.0xFF", Encoding.Default.GetBytes(staticApi.JiaMi(USR)), true);
			string value2 = staticApi.JiaMi(new string(array));
			return staticFile.SaveFile(text3, Encoding.Default.GetBytes(value2), true);
		}

		public static string RegClientName
		{
			get
			{
				return staticApi.JieMi(staticFile.ReadFile(staticApp.AppPath + "HDN.0xFF"));
			}
		}

		/// <summary>
		/// The input is uppercased before the comparison, matching the uppercase output of
		/// MakeRegKey.
		/// </summary>
		internal static bool isRightKey(string p)
		{
			string a = staticSetup.MakeRegKey();
			string b = p.ToUpper();
			return a == b;
		}
	}
}
