using System;
using System.Data;
using System.Windows.Forms;

namespace PelleTro
{
    //启动时的管理员登录
    public partial class frmLogins : Form
    {
        public frmLogins()
        {
            InitializeComponent();
        }

        //管理用户: 类型 2 或者 6-9
        internal static bool IsAdmin(DataRow dr)
        {
            int t;
            // A null row means the login failed. Any numeric utype of 6 or above passes, not only
            // 6-9; non-numeric values fail.
            return dr != null && int.TryParse(dr["utype"].ToString().Trim(), out t) && (t == 2 || t >= 6);
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            DataRow dr = staticApp.Conn.RL(txtUid.Text.Trim(), txtPass.Text);
            if (!IsAdmin(dr))
            {
                MessageBox.Show("不是管理用户或者密码不正确!", "登录");
                return;
            }
            DialogResult = DialogResult.OK;
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void frmLogins_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing without OK, by Cancel or the title bar, clears MyTitleName.
            if (DialogResult != DialogResult.OK) staticApp.MyTitleName = "";
        }
    }
}
