/*
 * Wraps one SqlConnection that Load opens from a settings file and that every query and command
 * method then shares. Load reads DataSet.Bin from the application path, passes its text through
 * staticApi.JieMi and splits it on '|'. When the ninth field is "AllTestOK", it builds a
 * connection string, opens it and reports the outcome through OpenOK. Queries go through Rt, which
 * returns a DataTable; Rr, Rk and RkA narrow that table to its first row, one column value or a
 * column array. Commands go through Run, Wpic and Upic, and failures are stored in LastErrorString
 * while callers get null, empty or false.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace PelleTro
{
    //数据库操作包装
    public class DataConn
    {
        /// <summary>
        /// The shared connection; the query and command methods check that its State is Open and
        /// otherwise return their failure value without touching the database.
        /// </summary>
        private SqlConnection conn = new SqlConnection();
        /// <summary>
        /// Set only at the end of Load, so ToOpen and ToClose never change it.
        /// </summary>
        private bool openok;

        /// <summary>
        /// Load overwrites this on every call before opening, either with a built string or with
        /// "".
        /// </summary>
        private string connstr = "";
        /// <summary>
        /// Statement used by the parameterless Run, Rt, Rr, Rk and RkA; it is set through the Sql
        /// property.
        /// </summary>
        private string sql = "";
        /// <summary>
        /// Keeps every '|' field of the settings text, filled only after a successful open.
        /// </summary>
        private string[] ConnDataSet;
        private string datasetfile = "";
        private string lasterrorstring = "";

        public DataConn()
        {

            // AppPath is concatenated directly, so it must already end with a path separator for
            // the file to be found.
            datasetfile = staticApp.AppPath + "DataSet.Bin";
        }

        /// <summary>
        /// A failure in Close is swallowed so that Dispose still runs.
        /// </summary>
        ~DataConn()
        {
            try
            {
                conn.Close();
            }
            catch { }
            conn.Dispose();
        }

        public string LastErrorString
        {
            get { return lasterrorstring; }
        }

        public string Connstr
        {
            set { connstr = value; }
        }

        public string Sql
        {
            set { sql = value; }
        }
        public bool OpenOK
        {
            get { return openok; }
        }

        public DataTable Rt()
        {
            return Rt(sql);
        }

        /// <summary>
        /// The result is true only when ExecuteNonQuery reports a row count; a statement for which
        /// it returns -1 gives false even without an error.
        /// </summary>
        public bool Run()
        {
            bool rs=false;
            ErrorClear();
            if (conn.State == ConnectionState.Open)
            {
                try
                {
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    return(cmd.ExecuteNonQuery()>=0);
                }
                catch (Exception e)
                {
                    // An exception whose text is blank counts as success and leaves no message.
                    if (e.ToString().Trim() == "")
                    {
                        lasterrorstring = "";
                        return true;
                    }
                    lasterrorstring = e.Message + "\n" + sql;
                    return false;
                   
                }
            }
            else
                return rs;

        }

        /// <summary>
        /// The sql parameter hides the field, so this overload ignores the Sql property.
        /// </summary>
        public bool Run(string sql)
        {
            bool rs = false;
            ErrorClear();
            if (conn.State == ConnectionState.Open)
            {
                try
                {
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.ExecuteNonQuery();
                    // Lowercasing is only for the keyword check, so a statement that contains
                    // "update", "insert" or "delete" anywhere, even inside a name such as
                    // "updated_at", makes the connection close and reopen.
                    sql = sql.ToLower();
                    if (sql.IndexOf("update") >= 0 || sql.IndexOf("insert") >= 0 || sql.IndexOf("delete") >= 0)
                    {
                        // If the reopen throws, the catch returns false even though the statement
                        // already ran, and the stored message shows the lowercased text.
                        conn.Close();
                        conn.Open();
                    }
                    rs = true;
                }
                catch (Exception e)
                {
                    lasterrorstring = e.Message + "\n" + sql;
                    rs = false;

                }
            }

            return rs;
        }

        /// <summary>
        /// Matches uid and upass through NChar parameters and returns the first matching row. It
        /// returns null with "没有记录!" when nothing matches, null with the full exception text on
        /// error, and null when the connection is not open.
        /// </summary>
        public DataRow RL(string id, string pass)
        {
            DataRow rs = null;
            ErrorClear();
            if (conn.State == ConnectionState.Open)
            {
                try
                {
                    SqlCommand cmd = new SqlCommand("Select * from UserLib where uid=@id and upass=@pass",conn);
                    cmd.Parameters.Add("@id",SqlDbType.NChar).Value=id;
                    cmd.Parameters.Add("@pass", SqlDbType.NChar).Value = pass;
                    DataSet ds = new DataSet();
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    da.Fill(ds, "RS");
                    if (ds.Tables["RS"].Rows.Count > 0)
                        rs = ds.Tables["RS"].Rows[0];
                    else
                        lasterrorstring = "没有记录!";
                }
                catch (Exception e)
                {
                    lasterrorstring =e.ToString();
                }

            }
            return rs;
        }

        /// <summary>
        /// This overload does not call ErrorClear, so after a successful query LastErrorString can
        /// still hold an earlier failure.
        /// </summary>
        public DataTable Rt(string sql)
        {
            DataTable rs = null;
            if (conn.State == ConnectionState.Open)
            {
                try
                {
                    DataSet ds = new DataSet();

                    SqlDataAdapter da = new SqlDataAdapter(sql, conn);
                    // Gives a unique table name, for example "T" followed by 32 hex digits, so the
                    // table can be fetched back by name after Fill.
                    string tn = "T" + Guid.NewGuid().ToString().Replace("-", "");
                    da.Fill(ds, tn);
                    rs = ds.Tables[tn];
                    da.Dispose();
                    ds.Dispose();
                }
                catch (Exception e)
                {
                    lasterrorstring = e.Message + "\n" + sql;
                }
            }
            return rs;
        }

        //带参数的查询, 参数依次为 @p0 @p1 ...
        public DataTable Rt(string sql, params object[] values)
        {
            // Values bind in order as @p0, @p1 and so on, and a null is sent as an empty string.
            // For example, ("select * from T where a=@p0 and b=@p1", 5, null) binds @p0=5 and
            // @p1="".
            DataTable rs = null;
            if (conn.State == ConnectionState.Open)
            {
                try
                {
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    for (int i = 0; i < values.Length; i++)
                        cmd.Parameters.AddWithValue("@p" + i, values[i] ?? "");
                    DataTable dt = new DataTable();
                    new SqlDataAdapter(cmd).Fill(dt);
                    rs = dt;
                }
                catch (Exception e)
                {
                    lasterrorstring = e.Message + "\n" + sql;
                }
            }
            return rs;
        }

        //带参数的执行, 参数依次为 @p0 @p1 ...
        public bool Run(string sql, params object[] values)
        {
            // Unlike Run(string), this overload never reopens the connection after a data change,
            // and it returns true whenever no exception occurs, whatever the row count.
            ErrorClear();
            if (conn.State != ConnectionState.Open) return false;
            try
            {
                SqlCommand cmd = new SqlCommand(sql, conn);
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i] ?? "");
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception e)
            {
                lasterrorstring = e.Message + "\n" + sql;
                return false;
            }
        }

        /// <summary>
        /// Returns null both when the query fails and when it returns no rows.
        /// </summary>
        public DataRow Rr()
        {
            DataTable rt = Rt();
            if (rt != null && rt.Rows.Count > 0)
                return rt.Rows[0];
            else
                return null;
        }

        public DataRow Rr(string sql)
        {
            DataTable rt = Rt(sql);
            if (rt != null && rt.Rows.Count > 0)
                return rt.Rows[0];
            else
                return null;
        }

        /// <summary>
        /// Collects the trimmed key column from every row, and returns null rather than an empty
        /// array when there are no rows. A wrong column name throws from the row indexer outside
        /// any try, so the exception reaches the caller.
        /// </summary>
        public string[] RkA(string key)
        {
            DataTable rt = Rt();
            if (rt != null && rt.Rows.Count > 0)
            {
                string[] byy = new string[rt.Rows.Count];
                for (int i = 0; i < rt.Rows.Count; i++)
                    byy[i] = rt.Rows[i][key].ToString().Trim();
                return byy;
            }
            else
                return null;
        }

        public string[] RkA(string sql, string key)
        {
            DataTable rt = Rt(sql);
            if (rt != null && rt.Rows.Count > 0)
            {
                string[] byy = new string[rt.Rows.Count];
                for (int i = 0; i < rt.Rows.Count; i++)
                {
                    byy[i] = rt.Rows[i][key].ToString().Trim();
                }
                return byy;
            }
            else
                return null;
        }

        /// <summary>
        /// Returns "" both when no row exists and when the value is DBNull, so the caller cannot
        /// tell these apart.
        /// </summary>
        public string Rk(string key)
        {
            DataTable rt = Rt();
            if (rt != null && rt.Rows.Count > 0)
            {
                return rt.Rows[0][key].ToString().Trim();
            }
            else
                return "";
        }

        public string Rk(string sql, string key)
        {
            DataTable rt = Rt(sql);
            if (rt != null && rt.Rows.Count > 0)
            {
                return rt.Rows[0][key].ToString().Trim();
            }
            else
                return "";
        }

        public bool Load()
        {
            // The parameterless form points the connection at the configured catalog.
            return Load(true);
        }
        //mode=false 数据库定向master, true 定向实际数据库
        public bool Load(bool mode)
        {
            bool rs = false;
            // ReadFile returns "" for a missing or unreadable file, which falls to the last branch
            // and clears connstr.
            string sg = ReadFile(datasetfile);
            if (sg != "")
            {
                sg = staticApi.JieMi(sg);

                string[] d = sg.Split('|');
                if (d.Length >= 9)
                {
                    if (d[8] == "AllTestOK")
                    {

                        // Building the string reads indexes up to 9 and calls Boolean.Parse on
                        // fields 1 and 9 before the try, so a bad value there throws out of Load
                        // instead of being recorded.
                        connstr = GetConnStrFromArray(d,mode);
                        // The old connection is disposed before the new one is made, so repeated
                        // Load calls replace the connection rather than adding more.
                        conn.Dispose();
                        conn = new SqlConnection(connstr);
                        try
                        {
                            conn.Open();
                            rs = true;
                            // Fields 6 and 7 go to staticDataBAK only after Open succeeds; a
                            // failed open leaves them and ConnDataSet unchanged.
                            staticDataBAK.mdbfile = d[6].Trim();
                            staticDataBAK.logfile = d[7].Trim();
                            ConnDataSet = sg.Split('|');
                        }
                        catch (Exception e)
                        {
                            lasterrorstring = e.Message;
                        }

                    }
                    else
                    {
                        connstr = "";
                    }
                }
                else
                {
                    connstr = "";
                }
            }
            else
            {

                connstr = "";
            }

            openok = rs;
            return rs;
        }

        private string GetConnStrFromArray(string[] by)
        {
            return GetConnStrFromArray(by, true);
        }
        /// <summary>
        /// Builds the connection string from the decrypted fields: by[0] is the server, by[1] says
        /// whether to append the port by[2], by[3] and by[4] are the login, by[5] is the catalog
        /// and by[9] the integrated-security flag. For example
        /// {"srv","True","1433","sa","pw","Db",…,"False"} with mode=true gives
        /// "Server=srv,1433;Initial Catalog=Db;User ID=sa;Password=pw;Integrated Security=False;".
        /// </summary>
        private string GetConnStrFromArray(string[] by,bool mode)
        {
            // mode: 是否定向指向实际数据库 true=是 false=否 指向master
            string rs = "";
            if (Boolean.Parse(by[1]))
            {
                rs = "Server=" + by[0] + "," + by[2] + ";";

            }
            else
            {
                rs = "Data Source=" + by[0] + ";"; ;
            }

            // With mode false, the summary's example gives "Server=srv,1433;Database=Master;User
            // ID=sa;Password=pw;Integrated Security=False", without the trailing semicolon.
            if(mode)
            {
                rs=rs+ "Initial Catalog=" + by[5] + ";";
            }else
            {
                rs +="Database=Master;";
            }

            // When the flag is "True", by[3] and by[4] are left out and only Integrated Security
            // is written.
            if (!Boolean.Parse(by[9].Trim()))
            {

                rs = rs + "User ID=" + by[3] + ";";
                rs = rs + "Password=" + by[4] + ";";

            }
            if (mode)
                rs = rs + "Integrated Security=" + by[9].Trim() + ";";
            else
                rs += "Integrated Security=" + by[9].Trim();
            return rs;
        }


        /// <summary>
        /// Reads the whole file with one Read call sized to its length and decodes it with
        /// Encoding.Default; a missing file or any IO error gives "".
        /// </summary>
        public string ReadFile(string fn)
        {
            if (System.IO.File.Exists(fn))
            {
                try
                {
                    System.IO.FileStream fs = new System.IO.FileStream(fn, System.IO.FileMode.Open);
                    Byte[] b = new Byte[fs.Length];
                    fs.Read(b, 0, b.Length);
                    fs.Close();
                    fs.Dispose();
                    return Encoding.Default.GetString(b);
                }
                catch
                {
                    return "";
                }
            }
            return "";
        }

        /// <summary>
        /// After this the shared connection is disposed; Load is the only method here that builds a
        /// new one.
        /// </summary>
        internal bool ToClose()
        {
            try
            {
                conn.Close();
                conn.Dispose();
                return true;
            }
            catch (Exception e)
            {
                lasterrorstring = e.Message;
                return false;
            }
        }

        /// <summary>
        /// An open error is recorded rather than thrown, and OpenOK keeps its old value.
        /// </summary>
        internal void ToOpen()
        {
            try
            {
                conn.Open();               
            }
            catch (Exception e) { lasterrorstring = e.Message; }

        }

        internal bool Wpic(string id, byte[] data)
        {
            // Unlike Upic, this does not clear LastErrorString first.
            bool rs = false;
            if (conn.State == ConnectionState.Open)
            {
                // pid and image travel as parameters, while the timestamp from
                // staticApp.GetDateTime is placed into the statement text.
                string sql = "insert into PicLib(pid,picture,pdatetime) values(@pid,@img,'" + staticApp.GetDateTime() + "')";
                try
                {
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.AddWithValue("@pid", id ?? "");
                    cmd.Parameters.Add("@img",SqlDbType.Image).Value=data;  
                    rs= cmd.ExecuteNonQuery()>=0;
                }
                catch (Exception e)
                {
                   lasterrorstring = e.Message + "\n" + sql;
                   rs= false;

                }
                // The connection is reopened whether or not the insert succeeded, and an exception
                // here escapes because these calls sit outside the try.
                conn.Close();
                conn.Open();
            }

            return rs;
        }

        internal bool Upic(string id, byte[] data)
        {
            bool rs = false;
            lasterrorstring = "";
            if (conn.State == ConnectionState.Open)
            {
                string sql = "update PicLib set picture=@img,pdatetime='" + staticApp.GetDateTime() + "' where pid=@pid";
                try
                {
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.Add("@img", SqlDbType.Image).Value = data;
                    cmd.Parameters.AddWithValue("@pid", id ?? "");
                    // A pid with no rows still gives true, because 0 affected rows passes the >= 0
                    // test.
                    rs = cmd.ExecuteNonQuery() >= 0;
                }
                catch (Exception e)
                {
                    lasterrorstring = e.Message + "\n" + sql;
                    rs = false;

                }
                conn.Close();
                conn.Open();
            }

            return rs;
        }
        // 清除错误
        internal void ErrorClear()
        {
            // Most methods call this first so that LastErrorString describes only the latest call.
            lasterrorstring = "";
        }
    }
}
