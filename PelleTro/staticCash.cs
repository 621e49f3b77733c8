using System;
using System.Collections;
namespace PelleTro
{
	internal static class staticCash
	{
		internal static Hashtable CashUserList = new Hashtable();

		internal static ArrayList ListenList = new ArrayList();

		internal static int ListenListCount
		{
			get
			{
				return staticCash.ListenList.Count;
			}
		}

		internal static bool AddListen(string ip, int port)
		{
			CashListen cashListen = staticCash.HaveIPPortInListenList(ip, port);
			if (cashListen != null)
			{
				cashListen.Close();
				staticCash.ListenList.Remove(cashListen);
			}
			CashListen cashListen2 = new CashListen();
			cashListen2.IP = ip;
			cashListen2.Port = port;
			staticCash.ListenList.Add(cashListen2);
			cashListen2.CashUserList = staticCash.CashUserList;
			return cashListen2.StartListen();
		}

		private static CashListen HaveIPPortInListenList(string ip, int port)
		{
			foreach (CashListen cashListen in staticCash.ListenList)
			{
				if (cashListen.IP == ip && cashListen.Port == port)
				{
					return cashListen;
				}
			}
			return null;
		}

		internal static void Stop()
		{
			foreach (CashListen cashListen in staticCash.ListenList)
			{
				cashListen.Close();
			}
			staticCash.ListenList.Clear();
			string[] array = new string[staticCash.CashUserList.Count];
			int num = 0;
			foreach (DictionaryEntry dictionaryEntry in staticCash.CashUserList)
			{
				array[num] = dictionaryEntry.Key.ToString();
				num++;
			}
			if (array.Length > 0)
			{
				for (int i = array.Length - 1; i >= 0; i--)
				{
					((CashUser)staticCash.CashUserList[array[i]]).Close();
				}
			}
			staticCash.CashUserList.Clear();
		}

		internal static bool CreateTalk(string suid, string guidlist, string talkinfo)
		{
			bool result;
			try
			{
				string[] array = guidlist.Split(new char[]
				{
					'`'
				});
				for (int i = 0; i < array.Length; i++)
				{
					if (staticCash.CashUserList.Contains(array[i]))
					{
						string text = "CreateTalk|" + suid + "||" + talkinfo + "|";
						CashUser cashUser = staticCash.CashUserList[array[i]] as CashUser;
						cashUser.SendMess(text);
					}
				}
				result = true;
			}
			catch
			{
				result = false;
			}
			return result;
		}
	}
}
