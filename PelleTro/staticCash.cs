/*
 * Keeps a list of CashListen listeners and one user table keyed by user id, and every listener
 * added through AddListen shares that table. AddListen replaces any listener on the same IP and
 * port. Stop closes all listeners and users, and CreateTalk sends a message to whichever listed
 * users are in the table.
 */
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

		/// <summary>
		/// An existing entry on the same IP and port is closed and removed before the new one
		/// starts. The new entry stays in the list even when StartListen returns false.
		/// </summary>
		internal static bool AddListen(string ip, int port)
		{
			CashListen oldListen = staticCash.HaveIPPortInListenList(ip, port);
			if (oldListen != null)
			{
				oldListen.Close();
				staticCash.ListenList.Remove(oldListen);
			}
			CashListen cashListen = new CashListen();
			cashListen.IP = ip;
			cashListen.Port = port;
			staticCash.ListenList.Add(cashListen);
			cashListen.CashUserList = staticCash.CashUserList;
			return cashListen.StartListen();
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
			// Keys are copied into an array first, so the table is not being enumerated while each
			// user is closed.
			string[] uids = new string[staticCash.CashUserList.Count];
			int n = 0;
			foreach (DictionaryEntry user in staticCash.CashUserList)
			{
				uids[n] = user.Key.ToString();
				n++;
			}
			if (uids.Length > 0)
			{
				for (int i = uids.Length - 1; i >= 0; i--)
				{
					((CashUser)staticCash.CashUserList[uids[i]]).Close();
				}
			}
			staticCash.CashUserList.Clear();
		}

		internal static bool CreateTalk(string suid, string guidlist, string talkinfo)
		{
			try
			{
				// User ids are separated by backticks, and ids missing from the table are skipped.
				// For example, "a`b" with only b present sends to b alone. An exception returns
				// false, but messages already sent are not recalled.
				string[] uids = guidlist.Split('`');
				for (int i = 0; i < uids.Length; i++)
				{
					if (staticCash.CashUserList.Contains(uids[i]))
					{
						((CashUser)staticCash.CashUserList[uids[i]]).SendMess("CreateTalk|" + suid + "||" + talkinfo + "|");
					}
				}
				return true;
			}
			catch
			{
				return false;
			}
		}
	}
}
