/*
 * Runs a settings dialog that builds a SQL Server connection from its controls, tests it, saves
 * it, and attaches, detaches, backs up, restores or drops a database on that server. Settings
 * travel as ten '|'-joined fields through staticApi.JiaMi into DataSet.Bin under
 * staticApp.AppPath, or into an exported .Set file, and come back through staticApi.JieMi into the
 * controls when the form loads. The form's Tag holds the test state that every handler shares, and
 * it is saved as one of the fields. The database buttons need Tag TestOK or AllTestOK, and the OK
 * button closes only on AllTestOK, so a successful test must come first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Net;
using System.Data.SqlClient;
using System.IO;
using System.Data.OleDb;

namespace PelleTro
{
    /// <summary>
    /// 数据库地址配置界面
    /// </summary>
    public partial class frmDataConnSet : Form
    {
        public frmDataConnSet()
        {
            // Builds the controls and hooks up the click, Load and HelpButtonClicked handlers from
            // the designer part; every handler below depends on this having run.
            InitializeComponent();
        }

        #region *****本机SQlserver访问器*****
        /// <summary>
        /// 获取本机SQL名称按钮
        /// </summary>
        private void cmdGetHostName_Click(object sender, EventArgs e)
        {
            // The enumeration below runs synchronously on the UI thread, so the wait cursor shows
            // until the list comes back.
            Cursor = Cursors.WaitCursor;

            string[] sNames = GetSqlServerNames();
            string sName = string.Empty;
            // An empty server box falls back to this machine's host name; otherwise the typed text
            // is kept and written back after the item list is rebuilt.
            if (cmbServer.Text == "")
            {
                sName = Dns.GetHostName();
            }
            else
            { sName = cmbServer.Text; }
            cmbServer.Items.Clear();
            // GetSqlServerNames returns a one-element array holding an empty string when no
            // sources are found, so the list then gets a single blank item.
            if(sNames!=null)cmbServer.Items.AddRange(sNames);
            cmbServer.Text = sName;

            Cursor = Cursors.Default;
        }

        private void cmdGetSqlPort_Click(object sender, EventArgs e)
        {
            // 1433 is the usual SQL Server TCP port; it only reaches the connection string when
            // chkPort is checked.
            cmbPort.Text = "1433";
        }
        #endregion

        private void cmdTestConnection_Click(object sender, EventArgs e)
        {
            SqlConnection connection = new SqlConnection();
            // Passing false leaves out Initial Catalog, so this tests the server login only, not a
            // particular database.
            string SConn = MakeConnectionString(this, false);
            connection.ConnectionString = SConn;

            try
            {
                connection.Open();
                if (connection.State == ConnectionState.Open)
                {
                    MessageBox.Show("连接成功！", "连接测试");
                    // Tag is set before SaveSetInFile so that the saved file records TestOK. An
                    // earlier AllTestOK is lowered to TestOK here, so the read/write test has to
                    // pass again before OK will close the form.
                    Tag = "TestOK";
                    SaveSetInFile(this);
                    Cursor = Cursors.WaitCursor;
                    string[] dbs = GetDatabaseList(SConn);
                    if (dbs != null)
                    {
                        // The typed database name is saved and put back, because the list is
                        // replaced by the server's databases.
                        string selectedDB = cmbDatabase.Text;
                        cmbDatabase.Items.Clear();
                        cmbDatabase.Items.AddRange(dbs);
                        cmbDatabase.Text =selectedDB;
                    }
                    Cursor = Cursors.Default;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "连接失败!");
                // The failed state is not written to the file; DataSet.Bin keeps whatever the last
                // successful test saved.
                Tag = "TestError";
            }
            connection.Dispose();
        }

        #region *****设置与当前存储器*****
        /// <summary>
        /// Uses the same default file that LoadSetInForm reads when the form loads.
        /// </summary>
        private void SaveSetInFile(frmDataConnSet frm)
        {
            //保存设置文件
            string strFileName = staticApp.AppPath + "DataSet.Bin";
            SaveSetInFile(frm, strFileName);
        }

        private void SaveSetInFile(frmDataConnSet frm, string strFileName)
        {
            // The field order here must match the indices in LoadSetInForm: 0 server, 1
            // custom-port flag, 2 port, 3 user, 4 password, 5 database, 6 data file, 7 log file, 8
            // Tag, 9 Windows-login flag.
            string[] s = new string[10];
            s[0] = frm.cmbServer.Text;
            s[1] = frm.chkPort.Checked.ToString();
            s[2] = frm.cmbPort.Text;
            s[3] = frm.cmbUserID.Text;
            s[4] = frm.txtPassWord.Text;
            s[5] = frm.cmbDatabase.Text;
            s[6] = frm.txtMdf.Text;
            s[7] = frm.txtLog.Text;
            // A null Tag is stored as an empty field, so the count stays at ten and the loader's
            // length check passes.
            s[8] = frm.Tag == null ? "" : frm.Tag.ToString();
            s[9] = frm.chkWin.Checked.ToString();
            // The loader decodes with the same Encoding.Default, so the two sides must keep using
            // the same encoding.
            byte[] b = System.Text.Encoding.Default.GetBytes(staticApi.JiaMi(string.Join("|", s)));
            // FileMode.Create overwrites any existing file at this path.
            FileStream fsSave = new FileStream(strFileName, FileMode.Create);
            fsSave.Write(b, 0, b.Length);
            fsSave.Close();
            fsSave.Dispose();
        }

        /// <summary>
        /// For example, with the server HOST, custom port 1433, mode true, the database Shop and
        /// the SQL login sa with password pw, the result is "Server=HOST,1433;Initial
        /// Catalog=Shop;User ID=sa;Password=pw;Integrated Security=False". With chkWin checked, the
        /// User ID and Password parts are left out and the string ends in Integrated Security=True.
        /// </summary>
        private string MakeConnectionString(frmDataConnSet frm, bool mode)
        {
            string conn = "";
            if (chkPort.Checked)
            {
                conn = "Server=" + frm.cmbServer.Text + "," + cmbPort.Text + ";";
            }
            else
            {
                conn = "Data Source=" + frm.cmbServer.Text + ";";
            }
            if (mode == true)
            {
                conn = conn + "Initial Catalog=" + frm.cmbDatabase.Text + ";";
            }
            if (!frm.chkWin.Checked)
            {
                conn = conn + "User ID=" + frm.cmbUserID.Text + ";";
                conn = conn + "Password=" + frm.txtPassWord.Text + ";";
            }
            conn = conn + "Integrated Security=" + frm.chkWin.Checked.ToString();
            return conn;
        }

        /// <summary>
        /// Fills the controls from DataSet.Bin, including Tag, so a test that passed in an earlier
        /// session still enables the database buttons and the OK button.
        /// </summary>
        private void frmDataConnSet_Load(object sender, EventArgs e)
        {
            //载入设置文件
            LoadSetInForm(this);
        }

        private void LoadSetInForm(frmDataConnSet frm)
        {
            string strFileName = staticApp.AppPath + "DataSet.Bin";
            LoadSetInForm(frm, strFileName);
        }

        private void LoadSetInForm(frmDataConnSet frm, string strFileName)
        {
            // With no saved file the designer defaults stay and Tag stays null.
            if (!File.Exists(strFileName))return;

            FileStream fsOpen = new FileStream(strFileName, FileMode.Open);
            byte[] b = new byte[fsOpen.Length];
            fsOpen.Read(b, 0, b.Length);
            fsOpen.Close();
            fsOpen.Dispose();
            string s = staticApi.JieMi(System.Text.Encoding.Default.GetString(b));
            string[] s1 = s.Split('|');

            // A string with fewer than ten fields leaves the form unchanged; any fields past the
            // tenth are ignored.
            if (s1.Length < 10) return;

            // Fields are applied in order. If bool.Parse throws on field 1 or 9, the empty catch
            // stops there, so the fields before it are already set and the ones after it are not.
            try
            {
                frm.cmbServer.Text = s1[0];
                frm.chkPort.Checked = bool.Parse(s1[1]);
                frm.cmbPort.Text = s1[2];
                frm.cmbUserID.Text = s1[3];
                frm.txtPassWord.Text = s1[4];
                frm.cmbDatabase.Text = s1[5];
                frm.txtMdf.Text = s1[6];
                frm.txtLog.Text = s1[7];
                frm.Tag = s1[8];
                frm.chkWin.Checked = bool.Parse(s1[9]);
            }
            catch
            { }
        }
        /// <summary>
        /// 打开MDF文件
        /// </summary>
        private void cmdLocaMdf_Click(object sender, EventArgs e)
        {
            OpenFileDialog od = new OpenFileDialog();
            od.Title = "打开MDF文件";
            od.Filter = "数据库文件(*.MDF)|*.mdf";
            od.InitialDirectory = staticApp.AppPath + "Data\\";
            // The dialog result is not checked; cancelling leaves FileName empty, and the else
            // branch then clears txtMdf.
            od.ShowDialog();
            string fn = od.FileName;
            if (fn != "" && File.Exists(fn))
            {
                txtMdf.Text = fn;
                // For example, Data\Shop.mdf gives Data\Shop_Log.ldf. The log box is filled only
                // if that file exists and is otherwise left as it was.
                string f = fn.Substring(0, fn.Length - 4) + "_Log.ldf"; //文件以_Log.ldf为结尾,长度减去.mdf的长度
                if (File.Exists(f))
                {
                    txtLog.Text = f;
                }
            }
            else
                txtMdf.Text = "";
        }
        /// <summary>
        /// 打开日志文件
        /// </summary>
        private void cmdLocaLog_Click(object sender, EventArgs e)
        {
            OpenFileDialog od = new OpenFileDialog();
            od.Title = "打开ldf文件";
            od.Filter = "数据库日志文件(*_Log.ldf)|*.ldf";
            od.InitialDirectory = staticApp.AppPath + "Data\\";
            od.ShowDialog();
            string fn = od.FileName;
            // Cancelling the dialog gives an empty name, which clears txtLog.
            if (fn != "" && File.Exists(fn)) txtLog.Text = fn; else txtLog.Text = "";
        }
        #endregion

        /// <summary>
        /// 附加数据库
        /// </summary>
        private void cmdAppDatabase_Click(object sender, EventArgs e)
        {
            if (Tag == null || (Tag.ToString() != "TestOK" && Tag.ToString() != "AllTestOK"))
            {
                MessageBox.Show("为了保证成功，请测试连接成功以后再试!");
            }
            else
            {
                // Both files must exist on this machine, or the handler returns with no message.
                // sp_attach_db itself opens the paths on the SQL Server machine.
                if (!File.Exists(txtMdf.Text) || !File.Exists(txtLog.Text)) return;
                string SConn = "";
                if (chkPort.Checked)
                {
                    SConn = "Server=" + cmbServer.Text + "," + cmbPort.Text + ";";
                }
                else
                {
                    SConn = "Data Source=" + cmbServer.Text + ";";
                }
                // Unlike MakeConnectionString, this string always carries User ID and Password and
                // names master as the database, since attaching is done from master.
                SConn = SConn + "User ID=" + cmbUserID.Text + ";";
                SConn = SConn + "Password=" + txtPassWord.Text + ";";
                SConn += "Integrated Security=" + chkWin.Checked.ToString() + ";";
                SConn += "Database=master";
                string g = "exec sp_attach_db @dbname=@dbname,@filename1=@filename1,@filename2=@filename2";
                SqlConnection c = new SqlConnection();
                c.ConnectionString = SConn;
                SqlCommand s = new SqlCommand(g, c);
                // The database name and both file paths go in as parameters to sp_attach_db rather
                // than being pasted into the statement text.
                s.Parameters.AddWithValue("@dbname", cmbDatabase.Text);
                s.Parameters.AddWithValue("@filename1", txtMdf.Text);
                s.Parameters.AddWithValue("@filename2", txtLog.Text);
                try
                {
                    c.Open();
                    s.ExecuteNonQuery();
                    c.Close();
                    MessageBox.Show("文件附加成功!请测试读写", "附加数据库");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("出错:" + ex.ToString() + "\n\n如果提示数据库已经存在之类的信息请不要加附加数据库了!", "附加出错");
                }
                s.Dispose();
                c.Dispose();
            }
        }
         

        /// <summary>
        /// 分离SQLServer的一个数据库
        /// </summary>
        private void cmdDetachDatabase_Click(object sender, EventArgs e)
        {
            if (cmbDatabase.Text == "") { return; }
            if (Tag == null || (Tag.ToString() != "TestOK" && Tag.ToString() != "AllTestOK"))
            {
                MessageBox.Show("为了保证成功，请测试连接成功以后再试!");
            }
            else
            {
                string SConn = "";
                if (chkPort.Checked)
                {
                    SConn = "Server=" + cmbServer.Text + "," + cmbPort.Text + ";";
                }
                else
                {
                    SConn = "Data Source=" + cmbServer.Text + ";";
                }
                SConn = SConn + "User ID=" + cmbUserID.Text + ";";
                SConn = SConn + "Password=" + txtPassWord.Text + ";";
                SConn += "Integrated Security=" + chkWin.Checked.ToString() + ";";
                SConn += "Database=master";
                // The detach runs only when staticApp.Conn.ToClose() returns true; otherwise that
                // object's LastErrorString is shown and nothing is sent to the server.
                if (staticApp.Conn.ToClose())
                {
                    string g = "exec sp_detach_db @dbname=@dbname";
                    SqlConnection c = new SqlConnection();
                    c.ConnectionString = SConn;
                    SqlCommand s = new SqlCommand(g, c);
                    s.Parameters.AddWithValue("@dbname", cmbDatabase.Text);

                    try
                    {
                        c.Open();
                        s.ExecuteNonQuery();
                        c.Close();
                        MessageBox.Show("分离数据库" + cmbDatabase.Text + "成功!", "操作成功");
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("错误:" + ex.ToString(), "分离数据库失败!");
                    }
                    s.Dispose();
                    c.Dispose();
                }
                else
                    MessageBox.Show(staticApp.Conn.LastErrorString);
            }
        }
        /// <summary>
        /// 备份数据库按钮
        /// </summary>
        private void cmdBackDatabase_Click(object sender, EventArgs e)
        {
            if (cmbDatabase.Text == "") { return; }
            if (Tag == null || (Tag.ToString() != "TestOK" && Tag.ToString() != "AllTestOK"))
            {
                MessageBox.Show("为了保证成功，请测试连接成功以后再试!");
            }
            else
            {
                string SConn = "";
                if (chkPort.Checked)
                {
                    SConn = "Server=" + cmbServer.Text + "," + cmbPort.Text + ";";
                }
                else
                {
                    SConn = "Data Source=" + cmbServer.Text + ";";
                }
                SConn = SConn + "User ID=" + cmbUserID.Text + ";";
                SConn = SConn + "Password=" + txtPassWord.Text + ";";
                SConn += "Integrated Security=" + chkWin.Checked.ToString() + ";";
                SConn += "Database=master";
                string fn = "";
                SaveFileDialog s = new SaveFileDialog();
                s.Title = "请确定备份文件名称和地址";
                s.Filter = "数据库备份文件|*.BAK";
                s.InitialDirectory = staticApp.AppPath + "Backup\\";
                // The suggested name is the database name, the long date and the long time; colons
                // are turned into '_', so a time of 14:30:05 becomes 14_30_05. Both date strings
                // follow the current culture.
                string sfh = cmbDatabase.Text + "_" + DateTime.Now.ToLongDateString() + "_" + DateTime.Now.ToLongTimeString();
                s.FileName = sfh.Replace(':', '_') + ".BAK";
                s.ShowDialog();
                fn = s.FileName;
                s.Dispose();
                // Cancel gives an empty name. A path whose first ':' is not after position 0, such
                // as a UNC path with no drive letter, also returns without a backup.
                if (fn == "" || fn.IndexOf(':') <= 0) return;
                // BACKUP takes the database name and the path as variables, so both are passed as
                // parameters. The path is written by the SQL Server service on its own machine.
                string g = "use master;backup database @dbname to disk=@disk;";
                SqlConnection c = new SqlConnection();
                c.ConnectionString = SConn;
                SqlCommand sc = new SqlCommand(g, c);
                sc.Parameters.AddWithValue("@dbname", cmbDatabase.Text);
                sc.Parameters.AddWithValue("@disk", fn);

                try
                {
                    c.Open();
                    sc.ExecuteNonQuery();
                    c.Close();
                    MessageBox.Show("备份数据库" + cmbDatabase.Text + "到文件" + fn + "成功!", "数据库备份!");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("出错:" + ex.ToString(), "备份失败!");
                }

                sc.Dispose();
                c.Dispose();
            }
        }

        #region SQLServer管理器
        /// <summary>
        /// 还原数据库按钮
        /// </summary>
        private void cmdReBackDatabase_Click(object sender, EventArgs e)
        {
            if (cmbDatabase.Text == "") { return; }
            if (Tag == null || (Tag.ToString() != "TestOK" && Tag.ToString() != "AllTestOK"))
            {
                MessageBox.Show("为了保证成功，请测试连接成功以后再试!");
            }
            else
            {
                string SConn = "";
                if (chkPort.Checked)
                {
                    SConn = "Server=" + cmbServer.Text + "," + cmbPort.Text + ";";
                }
                else
                {
                    SConn = "Data Source=" + cmbServer.Text + ";";
                }
                SConn = SConn + "User ID=" + cmbUserID.Text + ";";
                SConn = SConn + "Password=" + txtPassWord.Text + ";";
                SConn += "Integrated Security=" + chkWin.Checked.ToString() + ";";
                SConn += "Database=master";
                string fn = "";
                OpenFileDialog od = new OpenFileDialog();
                od.Title = "请确定备份文件名称和地址";
                od.Filter = "数据库备份文件|*.BAK";
                od.InitialDirectory = staticApp.AppPath + "Backup\\";
                od.FileName = "";
                od.ShowDialog();
                fn = od.FileName;
                od.Dispose();
                // Cancelling the dialog, or picking a path with no drive-letter colon, ends the
                // restore before any prompt.
                if (fn == "" || fn.IndexOf(':') <= 0) return;
                if (MessageBox.Show("是否确定还原数据库备份文件:" + fn + "到数据库:" + cmbDatabase.Text + "?", "慎重操作", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK) return;
                FileInfo fi = new FileInfo(fn);
                // Unless the file name begins with the typed name and '_', as the backup handler's
                // default name does, the typed name is replaced by the part of the file name before
                // the first '_'. For example, Shop_..._14_30_05.BAK gives Shop, and a name without
                // '_' such as Shop.BAK is used whole.
                if (!fi.Name.StartsWith(cmbDatabase.Text + "_")) cmbDatabase.Text = fi.Name.Split('_')[0];
                fi = null;
                // A second confirmation comes after the database name may have been changed from
                // the file name above, so the user confirms the name that will actually be used.
                if (MessageBox.Show("确定将文件:" + fn + "还原到数据库？", "还原数据库", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK) return;
                // Unlike detach, the result of ToClose is ignored here and the restore goes ahead
                // either way.
                staticApp.Conn.ToClose();

                // WITH REPLACE overwrites an existing database of that name on the server.
                string g = "use master;restore database @dbname from disk=@disk with replace;";
                 
                SqlConnection c = new SqlConnection();
                c.ConnectionString = SConn;
                SqlCommand sc = new SqlCommand(g, c);
                sc.Parameters.AddWithValue("@dbname", cmbDatabase.Text);
                sc.Parameters.AddWithValue("@disk", fn);
                try
                {
                    c.Open();
                    sc.ExecuteNonQuery();
                    c.Close();
                    MessageBox.Show("还原数据库" + cmbDatabase.Text + "从文件" + fn + "操作成功!", "数据库还原!");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("出错:" + ex.ToString(), "还原失败!");
                }
                sc.Dispose();
                c.Dispose();
                //恢复后重新开启连接
                staticApp.Conn = new DataConn();
                staticApp.Conn.Load();
            }
        } 

        /// <summary>
        /// 获取到本机的SQLServer的名称清单
        /// </summary>
        private string[] GetSqlServerNames()
        {
            // Each row lists a server and an instance found by the SqlClient data source
            // enumerator.
            DataTable table = SqlClientFactory.Instance.CreateDataSourceEnumerator().GetDataSources();           
            DataColumn serverName = table.Columns["ServerName"];
            DataColumn instanceName = table.Columns["InstanceName"];
            DataRowCollection rows = table.Rows;
            string conStr = "";
            string s = string.Empty;
            for (int i = 0; i < rows.Count; i++)
            {
                string svr = rows[i][serverName] as string;
                string ins = rows[i][instanceName] as string;
                // An empty instance name or MSSQLSERVER counts as the default instance and is
                // addressed by the server name alone. For example, rows (HOST, MSSQLSERVER) and
                // (HOST, SQLEXPRESS) give "HOST|HOST\SQLEXPRESS", which then splits into two
                // entries.
                if (ins == null || ins.Length == 0 || "MSSQLSERVER" == ins)
                {
                    s = svr;
                }
                else
                {
                    s = svr + "\\" + ins;
                }
                if (conStr != "")
                    conStr = conStr + "|" + s;
                else
                    conStr = s;
            }            
            // With no rows, conStr is empty and Split returns one empty string, not an empty
            // array.
            return conStr.Split('|'); ;
        }

        /// <summary>
        /// 获取数据库清单
        /// </summary>
        /// <param name="connection">连接字符串</param>
        public string[] GetDatabaseList(string connection)
        {
            string dbList = "";
            // database_id 1 to 4 are the system databases master, tempdb, model and msdb, so only
            // user databases are listed.
            string sqlDBList = @"select name from sys.databases where database_id > 4";
            SqlConnection conn = new SqlConnection(connection);
            SqlCommand comm = new SqlCommand(sqlDBList, conn);

            try
            {
                if (conn.State == ConnectionState.Closed)
                {
                    conn.Open();
                    IDataReader rdr = comm.ExecuteReader();
                    while (rdr.Read())
                    {
                        if (dbList == "")
                        {
                            dbList = rdr["name"].ToString();
                        }
                        else
                        {
                            dbList = dbList + "|" + rdr["name"].ToString();
                        }
                    }
                    rdr.Close();
                }
            }
            catch (SqlException e)
            {
                // On a SqlException the message is shown, and the names read so far, or a single
                // empty string, are still returned.
                MessageBox.Show(e.Message);
            }
            finally
            {
                if (conn != null && conn.State == ConnectionState.Open)
                {
                    conn.Dispose();
                }
            }
            // With no user databases this returns a one-element array holding an empty string,
            // which the caller adds as a blank list item.
            return dbList.Split('|');
        }
        #endregion



        /// <summary>
        /// 测试读写
        /// </summary>
        private void cmdTestWR_Click(object sender, EventArgs e)
        {
            SqlConnection connection = new SqlConnection();
            // Passing true adds Initial Catalog, so the connection opens straight into the chosen
            // database.
            string SConn = MakeConnectionString(this, true);
            connection.ConnectionString = SConn;
            SqlCommand command = new SqlCommand("Select * from UserLib", connection);
            try
            {
                connection.Open();
                if (connection.State == ConnectionState.Open)
                {
                    MessageBox.Show("连接成功！", "连接测试");
                    // The connection alone earns TestOK, and that is saved before the table check,
                    // so the file keeps TestOK even when the check below fails.
                    Tag = "TestOK";
                    SaveSetInFile(this);
                    //测试数据库读写
                    try
                    {
                        // The select succeeds only if a UserLib table exists and can be read in
                        // the chosen database; that is what tells this system's database apart
                        // from others.
                        command.ExecuteNonQuery();
                        MessageBox.Show("测试通过，当前数据库为本系统的数据库！");
                        Tag = "AllTestOK";
                        SaveSetInFile(this);
                    }
                    catch (Exception exRead)
                    {
                        MessageBox.Show("出错:" + exRead.ToString() + "\n\n或许此数据库不是本系统的数据库!");
                        // AllTestError is not saved, so the file keeps TestOK from the save above
                        // and the database buttons stay enabled on the next start.
                        Tag = "AllTestError";
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "连接失败!");
                Tag = "TestError";
            }
            command.Dispose();
            connection.Dispose();
        }

        /// <summary>
        /// 退出代码
        /// </summary>
        private void cmdSaveAndExit_Click(object sender, EventArgs e)
        {
            // Only AllTestOK lets the form close; in any other state a warning is shown and the
            // form stays open.
            if (Tag != null && Tag.ToString() == "AllTestOK")
            {
                this.Close();
            }
            else
            {
                MessageBox.Show("没有经过读写测试的设置有可能无法成功运作系统功能！");
            }
        }

        private void cmdLoadSet_Click(object sender, EventArgs e)
        {
            string fn = "";
            OpenFileDialog od = new OpenFileDialog();
            od.Filter = "配置文件|*.Set";
            od.ShowDialog();
            fn = od.FileName;
            // Cancelling leaves an empty name, File.Exists returns false for it, and nothing
            // happens.
            if (!File.Exists(fn)) return;
            // The import only fills the controls, Tag included. DataSet.Bin is rewritten only by a
            // later successful test.
            LoadSetFromFile(fn);
            MessageBox.Show("文件" + fn + "导入完毕!");
        }

        private void LoadSetFromFile(string fn)
        {
            LoadSetInForm(this, fn);
        }

        private void SaveSetToFile(string fn)
        {
            SaveSetInFile(this, fn);
        }

        private void cmdSaveSet_Click(object sender, EventArgs e)
        {
            string fn = "";
            SaveFileDialog od = new SaveFileDialog();
            od.Filter = "配件文件|*.Set";
            od.Title = "请输入一个配件文件名称";
            od.ShowDialog();
            fn = od.FileName;
            od.Dispose();
            if (fn != "")
            {
                // The export uses the same encoded ten-field format as DataSet.Bin, password and
                // Tag included, so either file can be loaded through the import button.
                SaveSetInFile(this, fn);
                MessageBox.Show("文件" + fn + "导出完毕!");
            }
        }

        private void cmdDropDatabase_Click(object sender, EventArgs e)
        {
            if (cmbDatabase.Text == "") { return; }
            if (Tag == null || (Tag.ToString() != "TestOK" && Tag.ToString() != "AllTestOK"))
            {
                MessageBox.Show("为了保证成功，请测试连接成功以后再试!");
            }
            else
            {
                string SConn = "";
                if (chkPort.Checked)
                {
                    SConn = "Server=" + cmbServer.Text + "," + cmbPort.Text + ";";
                }
                else
                {
                    SConn = "Data Source=" + cmbServer.Text + ";";
                }
                SConn = SConn + "User ID=" + cmbUserID.Text + ";";
                SConn = SConn + "Password=" + txtPassWord.Text + ";";
                SConn += "Integrated Security=" + chkWin.Checked.ToString() + ";";
                SConn += "Database=master";
                // DROP DATABASE takes no parameter, so the name is written into the statement as a
                // bracketed identifier with any ']' doubled. For example, a]b becomes [a]]b].
                string dbName = "[" + cmbDatabase.Text.Replace("]", "]]") + "]";
                // Setting the database offline with ROLLBACK AFTER 1 rolls back other sessions'
                // open work after one second, so they cannot block the drop. A database dropped
                // while offline leaves its data and log files on the server's disk.
                string g = "use master;alter database " + dbName + " set offline with rollback after 1;Drop database " + dbName + " ;";
                SqlConnection c = new SqlConnection();
                c.ConnectionString = SConn;
                SqlCommand s = new SqlCommand(g, c);

                try
                {
                    c.Open();
                    s.ExecuteNonQuery();
                    c.Close();
                    MessageBox.Show("删除数据库" + cmbDatabase.Text + "成功!", "操作成功");
                    // The name is removed from the list only after the server reports success; the
                    // box text itself is left as it was.
                    cmbDatabase.Items.Remove(cmbDatabase.Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("错误:" + ex.ToString(), "删除数据库失败!");
                }
                s.Dispose();
                c.Dispose();
            }
        }
        private void cmdClearSet_Click(object sender, EventArgs e)
        {
            // The form closes only when staticFile.KillDataSetFile() returns true; otherwise it
            // stays open with its current values.
            if (staticFile.KillDataSetFile())Close();
        }

        private void frmDataConnSet_HelpButtonClicked(object sender, CancelEventArgs e)
        {
        }

    }
}
