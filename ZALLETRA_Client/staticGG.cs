/*
 * Keeps a table of text entries keyed by id, plus a list of the ids in the order they first
 * arrived. Load() asks for entries by sending "GongGao|" plus the user id through
 * staticMess.SendData. Replies come back through GetGG, which staticMess's message handler calls
 * when a GongGao command arrives for the current user. A batch reply carries comma-separated ids
 * and "<G>"-separated texts, paired by position. Load(TreeView) then rebuilds a tree from the
 * stored entries in arrival order.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace ZALLETRA_Client
{
    internal static class staticGG
    {
        /// <summary>
        /// GG maps each id to its full text. Gid keeps the ids in insertion order, so the tree is
        /// built in a stable order that Hashtable enumeration does not give.
        /// </summary>
        internal static Hashtable GG = new Hashtable();
        internal static ArrayList Gid = new ArrayList();
        internal static void Load()
        {
            staticMess.SendData("GongGao|" + staticUser.UserID);
        }
        private static void GetGG(string gid, string gtext)
        {
            // Only ids not seen before are stored, so a repeated id keeps its first text and is
            // listed once.
            if (!GG.ContainsKey(gid))
            {
                GG.Add(gid, gtext);
                Gid.Add(gid);
            }
        }
        internal static void GetGG(string gid, string gtext,int count)
        {
            if (count == 1)
            {
                GetGG(gid, gtext);
                return;
            }
            // Ids and texts are paired by index: "7,8" with "a<G>b" stores 7→a and 8→b; if one
            // side has extra items they are dropped.
            string[] ids = gid.Split(',');
            string[] gts = gtext.Split(new string[] { "<G>" }, StringSplitOptions.None);
            int min = 0;
            if (ids.Length == gts.Length)
            {
                min = ids.Length;
            }
            else
            {
                min = Math.Min(ids.Length, gts.Length);
            }
            if (min > 0)
            {
                for (int i = 0; i < min; i++)
                    GetGG(ids[i], gts[i]);
            }

        }


        internal static void Read(string ggID, string p)
        {
            // This goes through staticNet.GetDataFromServer, not the staticMess socket that Load()
            // uses.
            string sendCmd="ReadGongGao|"+ggID+"|"+p+"|";
            staticNet.GetDataFromServer(sendCmd);
        }
        internal static void Load(TreeView tvGG)
        {
            // The tree is cleared first, so calling this again shows every stored entry exactly
            // once.
            tvGG.Nodes.Clear();
            if (Gid.Count > 0)
            {
                for (int i = 0; i < Gid.Count; i++)
                {
                    TreeNode nod = new TreeNode();
                    nod.ImageKey = "GNew";
                    nod.SelectedImageKey = "GNew";
                    nod.Name = Gid[i].ToString();
                    string gtext = GG[nod.Name].ToString();
                    // The caption is the text before the first "<." ("Title<.body" shows "Title");
                    // text without "<." is shown whole, and the full text stays in Tag.
                    nod.Text = gtext.Split(new string[] { "<." }, StringSplitOptions.None)[0];
                    nod.Tag = gtext;
                    tvGG.Nodes.Add(nod);
                }
            }
        }
    }
}
