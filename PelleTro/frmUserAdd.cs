/*
 * Creates, updates and deletes rows of the userlib table, each keyed by uid and by a key string,
 * by concatenating field text passed through SqlText into SQL run on staticApp.Conn. A row counts
 * as existing when Rk returns a non-blank uname. Saving and updating also write the picture as a
 * PNG file named from uid and key, and can link the user to a fixed group row in TableUsersLib.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PelleTro
{
    public partial class frmUserAdd : Form
    {
        public frmUserAdd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Doubles each single quote so the text fits inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null yields an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        private void cmdCut_Click(object sender, EventArgs e)
        {
            if (Clipboard.ContainsImage())
            {
                picUpic.BackgroundImage = Clipboard.GetImage();
            }
            else picUpic.BackgroundImage = null;
            
        }

        private void cmdOpen_Click(object sender, EventArgs e)
        {
            OpenFileDialog opfl = new OpenFileDialog();
            opfl.Filter = "所有图片文件|*.jpg;*.jpeg;*.png";
            opfl.ShowDialog();
            // The old image is disposed and cleared even when the dialog is cancelled, because
            // FileName then stays empty and nothing replaces it.
            if (picUpic.BackgroundImage != null) picUpic.BackgroundImage.Dispose();
            picUpic.BackgroundImage = null;
            if (opfl.FileName!="")
            {
                if (System.IO.File.Exists(opfl.FileName))
                {
                    // Decoding from an in-memory copy of the bytes leaves the file itself unlocked
                    // while the image is shown.
                    picUpic.BackgroundImage = Image.FromStream(new System.IO.MemoryStream(System.IO.File.ReadAllBytes(opfl.FileName)));
                }
            }
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            Close();
            this.Dispose();
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            // While staticSetup.SetupOK is false, adding stops once either the stored user count
            // or the cached user list reaches 5.
            if (!staticSetup.SetupOK && (staticApp.GetUserNum() >= 5 || staticCash.CashUserList.Count >= 5))
            {
                MessageBox.Show("没有权限添加更多用户!", "试用版");
                return;
            }
            // Every field but the nickname is required; cmbUtype's index, 0 to 2 for the three
            // listed types, is stored as utype.
            if (txtUid.Text == "" || txtUsbKey.Text == "" || cmbUtype.SelectedIndex < 0 || txtUpass.Text == "")
            {
                MessageBox.Show("信息不足");
                return;
            }
            // Matching on uid or key rejects a clash on either one, not just on the pair.
            bool isOld = staticApp.Conn.Rk("select * from userlib where uid='" + SqlText(txtUid.Text) + "' or uusbkey='" + SqlText(txtUsbKey.Text) + "'", "uname").Trim() != "";
            if (isOld)
            {
                MessageBox.Show("用户号和密钥编号被占用!");
                return;
            }
            string sql;
            // New users start with linestate OFF and lastlogin set to the current local time in
            // the default string format.
            sql = "insert into userlib (uid,uname,upass,uusbkey,utype,linestate,lastlogin) values ('"
                    + SqlText(txtUid.Text) + "','" + SqlText(txtUname.Text) + "','" + SqlText(txtUpass.Text) + "','" + SqlText(txtUsbKey.Text) + "'," + cmbUtype.SelectedIndex.ToString() 
                    + ",'OFF','" + DateTime.Now.ToString()+"')";
            if (!staticApp.Conn.Run(sql))
            {
                MessageBox.Show(staticApp.Conn.LastErrorString, "用户添加失败");
                return;
            }
            string UsbKeyImgFileName = staticApp.GetUserUsbKeyFileDir() + "img." + txtUid.Text + "." + txtUsbKey.Text + ".0x88";
            // The file name is built from the raw, unescaped uid and key; without a picture, any
            // file left by an earlier save for this pair is deleted.
            if (picUpic.BackgroundImage != null) using (System.IO.FileStream fs = new System.IO.FileStream(UsbKeyImgFileName, System.IO.FileMode.Create)) picUpic.BackgroundImage.Save(fs, System.Drawing.Imaging.ImageFormat.Png);
            else System.IO.File.Delete(UsbKeyImgFileName);
            if (chkAllUserIn.Checked)
            {
                // The group link id is 'sys' plus a new GUID; a failure here is only reported, and
                // the method still goes on to report success.
                sql = "insert into TableUsersLib (ulid,tid,tname,uid,tuid,tuname) values ('sys" + Guid.NewGuid().ToString() + "','systable','无纸办公室','sys','" + SqlText(txtUid.Text) + "','" + SqlText(txtUname.Text) + "')";
                if (!staticApp.Conn.Run(sql)) MessageBox.Show(staticApp.Conn.LastErrorString, "用户添加失败");
            }
            txtUid.Text = "";
            txtUname.Text = "";
            txtUpass.Text = "";
            picUpic.BackgroundImage = null;
            txtUsbKey.Text = "";
            // Clearing the form and generating a fresh key readies it for the next user.
            cmdNewKey_Click(sender, e);
            MessageBox.Show("用户添加成功！");
        }

        private void cmdNewKey_Click(object sender, EventArgs e)
        {
            // Produces 'U' followed by a 36-character GUID, 37 characters in all.
            txtUsbKey.Text = "U" + Guid.NewGuid().ToString();
        }

        private void cmdQianMin_Click(object sender, EventArgs e)
        {
            string prg = staticApp.GetQianMinProgram();
            staticApp.RunExe(prg);
        }

        private void cmdTest_Click(object sender, EventArgs e)
        {
            // Here isOld is true when no row matches the uid or key, meaning the pair is free; the
            // result is also kept as "True" or "False" in cmdTest.Tag.
            bool isOld = staticApp.Conn.Rk("select * from userlib where uid='" + SqlText(txtUid.Text) + "' or uusbkey='" + SqlText(txtUsbKey.Text) + "'", "uname").Trim() == "";
            cmdTest.Tag = isOld.ToString();
            MessageBox.Show((!isOld ? "不" : "") + "可用");
        }

        private void cmdDelete_Click(object sender, EventArgs e)
        {
            // Only the row whose uid and password both match is deleted; with either field empty
            // it returns silently, and the fields clear only when Run succeeds.
            if (txtUid.Text == "" || txtUpass.Text == "") return;
            string sql = "delete from userlib where uid='" + SqlText(txtUid.Text) + "' and upass='" + SqlText(txtUpass.Text) + "'";
            if (staticApp.Conn.Run(sql))
            {
                txtUid.Text = "";
                txtUpass.Text = "";
            }
            else MessageBox.Show(staticApp.Conn.LastErrorString, "出错");
        }

        private void cmdUpdate_Click(object sender, EventArgs e)
        {
            if (!staticSetup.SetupOK && (staticApp.GetUserNum() >= 5 || staticCash.CashUserList.Count >= 5))
            {
                MessageBox.Show("没有权限添加更多用户!", "试用版");
                return;
            }
            if (txtUid.Text == "" || txtUsbKey.Text == "" || cmbUtype.SelectedIndex < 0 || txtUpass.Text == "")
            {
                MessageBox.Show("信息不足");
                return;
            }
            // Existence is checked by uid alone, so the key can change; all other columns are
            // overwritten and linestate is reset to OFF.
            bool isOld = staticApp.Conn.Rk("select * from userlib where uid='" + SqlText(txtUid.Text) + "'", "uname").Trim() != "";
            if (!isOld)
            {
                MessageBox.Show("用户号不存在!");
                return;
            }
            string sql;
            sql = "update userlib set uname='" + SqlText(txtUname.Text) + "',upass='" + SqlText(txtUpass.Text) + "',uusbkey='" + SqlText(txtUsbKey.Text) + "',utype=" + cmbUtype.SelectedIndex.ToString() + ",linestate='OFF'  where uid='"
                + SqlText(txtUid.Text)+"'";
            if (!staticApp.Conn.Run(sql))
            {
                MessageBox.Show(staticApp.Conn.LastErrorString, "用户添加失败");
                return;
            }
            string UsbKeyImgFileName = staticApp.GetUserUsbKeyFileDir() + "img." + txtUid.Text + "." + txtUsbKey.Text + ".0x88";
            if (picUpic.BackgroundImage != null) using (System.IO.FileStream fs = new System.IO.FileStream(UsbKeyImgFileName, System.IO.FileMode.Create)) picUpic.BackgroundImage.Save(fs, System.Drawing.Imaging.ImageFormat.Png);
            else System.IO.File.Delete(UsbKeyImgFileName);
            if (chkAllUserIn.Checked)
            {
                // The group link is added only when this user has none yet, so repeated updates
                // create no duplicate rows.
                if(staticApp.Conn.Rk("select * from tableuserslib where tuid='" + SqlText(txtUid.Text) + "' and tid='systable' and uid='sys'", "ulid").Trim()=="")
                { 
                    sql = "insert into TableUsersLib (ulid,tid,tname,uid,tuid,tuname) values ('sys" + Guid.NewGuid().ToString() + "','systable','无纸办公室','sys','" + SqlText(txtUid.Text) + "','" + SqlText(txtUname.Text) + "')";
                    if (!staticApp.Conn.Run(sql)) MessageBox.Show(staticApp.Conn.LastErrorString, "用户添加失败");
                }
            }
            txtUid.Text = "";
            txtUname.Text = "";
            txtUpass.Text = "";
            picUpic.BackgroundImage = null;
            txtUsbKey.Text = "";
            cmdNewKey_Click(sender, e);
            MessageBox.Show("用户添加成功！");
        }
    }
}
