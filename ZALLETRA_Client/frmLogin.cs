using System;
using System.Windows.Forms;

namespace ZALLETRA_Client
{
    //用户登录, 保存密码与自动登录的数据在 SAD.bin
    public partial class frmLogin : Form
    {
        public frmLogin()
        {
            InitializeComponent();
            Text = "用户登录 - " + staticApp.MyNAME;
            // The saved data is uid|pass|save|auto, with flags "1" or "0". Fewer than 4 fields
            // leaves the form empty.
            string[] d = staticFile.LoadAutoLoginData().Split('|');
            if (d.Length >= 4)
            {
                txtUid.Text = d[0];
                txtPass.Text = d[1];
                chkSave.Checked = d[2] == "1";
                chkAuto.Checked = d[3] == "1";
            }
        }

        private void frmLogin_Shown(object sender, EventArgs e)
        {
            // Auto-login runs on Shown, so the form is visible first, and only when a user ID was
            // saved.
            if (chkAuto.Checked && txtUid.Text != "") cmdOK_Click(sender, e);
        }

        //LG|uid|pass|版本|New| 的回答 LG|OK|uid|uname|utype|uusbkey|
        internal static bool Login(string uid, string pass)
        {
            string[] d = staticNet.GetDataFromServer("LG|" + uid + "|" + pass + "|" + staticApp.MyVER + "|New|").Split('|');
            if (d.Length < 6 || d[1] != "OK")
            {
                // On failure the message is field 2 if present, otherwise the whole first field.
                staticNet.LastErrorString = d.Length > 2 ? d[2] : d[0];
                return false;
            }
            staticUser.UserID = d[2];
            staticUser.UserName = d[3];
            staticUser.UserType = d[4];
            staticUser.UsbKey = d[5];
            staticUser.LoginOK = true;
            return true;
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            if (!Login(txtUid.Text.Trim(), txtPass.Text))
            {
                MessageBox.Show(staticNet.LastErrorString, "登录失败");
                return;
            }
            // This is saved only after a successful login. The password is stored only when
            // chkSave is checked.
            staticFile.SaveAutoLoginData(txtUid.Text.Trim(), chkSave.Checked ? txtPass.Text : "", chkSave.Checked ? 1 : 0, chkAuto.Checked ? 1 : 0);
            Close();
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            // Clearing the user makes Program see no login and exit.
            staticUser.Clear();
            Close();
        }
    }
}
