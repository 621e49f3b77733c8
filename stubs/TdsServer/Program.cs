// Stand-in for Microsoft SQL Server, which cannot be had on these machines: a small TDS 7.4 server on
// 127.0.0.1:1433 that speaks what Mono's System.Data.SqlClient sends (PRELOGIN, LOGIN7 with a SQL or an
// SSPI login, SQL batches, RPC sp_executesql) and hands every statement on to the local PostgreSQL through
// Npgsql. One SQL Server database is one PostgreSQL database (names in lower case); master is postgres.
// The database settings window's statements (sp_attach_db, sp_detach_db, backup, restore, set offline,
// drop) are done with pg_dump and pg_restore: a .mdf and a backup file hold a pg_dump archive, a _Log.ldf
// a line naming its database. See README.md, "Stand-ins".
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Npgsql;
using NpgsqlTypes;

static class TdsServer
{
    internal static string Pg = "Host=127.0.0.1;Port=5432;Username=sa;Password=sa";
    internal static string DataDir = "data";

    static void Main(string[] args)
    {
        int port = 1433;
        var create = new List<string[]>();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--pg") Pg = args[i + 1];
            else if (args[i] == "--data") DataDir = args[i + 1];
            else if (args[i] == "--create") create.Add(args[i + 1].Split('=', 2));
        }
        Directory.CreateDirectory(DataDir);
        foreach (var c in create) CreateFromScript(c[0], c[1]);
        var lis = new TcpListener(IPAddress.Loopback, port);
        lis.Start();
        Console.WriteLine("TDS stand-in on 127.0.0.1:" + port + ", PostgreSQL: " + new NpgsqlConnectionStringBuilder(Pg).Host);
        while (true)
        {
            var client = lis.AcceptTcpClient();
            new Thread(() => new Session(client).Run()) { IsBackground = true }.Start();
        }
    }

    //--create Db=script.sql: makes the database from a T-SQL script when it does not exist yet
    static void CreateFromScript(string db, string script)
    {
        using (var pg = Open("master", null, null))
        {
            if (Scalar(pg, "select count(*) from pg_database where datname=@n", DbName(db)) != "0") return;
            new NpgsqlCommand("create database \"" + DbName(db) + "\"", pg).ExecuteNonQuery();
        }
        using (var pg = Open(db, null, null))
            foreach (string stmt in Split(File.ReadAllText(script)))
                new NpgsqlCommand(Translate(stmt), pg).ExecuteNonQuery();
        Console.WriteLine("created " + db + " from " + script);
    }

    internal static string DbName(string db)
    {
        db = (db ?? "").Trim();
        if (db.StartsWith("[")) db = db.Substring(1, db.Length - 2).Replace("]]", "]");
        db = db.ToLowerInvariant();
        return db == "" || db == "master" ? "postgres" : db;
    }

    internal static NpgsqlConnection Open(string db, string user, string pass)
    {
        var b = new NpgsqlConnectionStringBuilder(Pg) { Database = DbName(db), Pooling = false };
        if (user != null) { b.Username = user; b.Password = pass; }
        var c = new NpgsqlConnection(b.ConnectionString);
        c.Open();
        //T-SQL joins strings with +
        try
        {
            new NpgsqlCommand(@"DO $$ BEGIN
IF NOT EXISTS (select 1 from pg_operator where oprname='+' and oprleft='text'::regtype and oprright='text'::regtype) THEN
CREATE FUNCTION tsql_concat(text,text) RETURNS text LANGUAGE sql IMMUTABLE AS 'select $1 || $2';
CREATE OPERATOR + (leftarg=text, rightarg=text, function=tsql_concat);
END IF; END $$;", c).ExecuteNonQuery();
        }
        catch (PostgresException) { }
        return c;
    }

    internal static string Scalar(NpgsqlConnection pg, string sql, params object[] values)
    {
        var cmd = new NpgsqlCommand(sql, pg);
        for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue(i == 0 ? "n" : "v" + i, values[i]);
        return Convert.ToString(cmd.ExecuteScalar());
    }

    //statements split at ; outside string literals, -- comments left out; lines holding only GO end a statement too
    internal static List<string> Split(string sql)
    {
        var list = new List<string>();
        var sb = new StringBuilder();
        bool quote = false;
        foreach (string line in sql.Replace("\r", "").Split('\n'))
        {
            if (!quote && line.Trim().Equals("go", StringComparison.OrdinalIgnoreCase)) { list.Add(sb.ToString()); sb.Clear(); continue; }
            for (int i = 0; i <= line.Length; i++)
            {
                char c = i < line.Length ? line[i] : '\n';
                if (!quote && c == '-' && i + 1 < line.Length && line[i + 1] == '-') { i = line.Length - 1; continue; }
                if (c == '\'') quote = !quote;
                if (c == ';' && !quote) { list.Add(sb.ToString()); sb.Clear(); }
                else sb.Append(c);
            }
        }
        list.Add(sb.ToString());
        return list.Select(s => s.Trim()).Where(s => s != "").ToList();
    }

    //T-SQL to PostgreSQL, outside string literals: [name], N'..', sys.databases, getdate(), cast(.. as nvarchar(max)), and the type names of a CREATE/ALTER TABLE
    internal static string Translate(string sql)
    {
        bool ddl = Regex.IsMatch(sql, @"^\s*(create|alter)\s+table\b", RegexOptions.IgnoreCase);
        var parts = Regex.Split(sql, "('(?:[^']|'')*')");
        for (int i = 0; i < parts.Length; i += 2)
        {
            string s = parts[i];
            if (i + 1 < parts.Length) s = Regex.Replace(s, @"(?<![\w@])N$", "");
            s = Regex.Replace(s, @"\[((?:[^\]]|\]\])*)\]", m => "\"" + m.Groups[1].Value.Replace("]]", "]").Replace("\"", "\"\"").ToLowerInvariant() + "\"");
            s = Regex.Replace(s, @"\bsys\.databases\b", "(select datname as name, case when datistemplate or datname='postgres' then 1 else oid::int end as database_id from pg_database) as databases", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\bgetdate\(\)", "localtimestamp", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, @"\bas\s+nvarchar\s*\(max\)", "as text", RegexOptions.IgnoreCase);
            if (ddl)
            {
                s = Regex.Replace(s, @"\((max)\)", "", RegexOptions.IgnoreCase);
                s = Regex.Replace(s, @"\b(nvarchar|nchar|ntext|image|datetime|bit|tinyint)\b", m => m.Value.ToLowerInvariant() switch
                {
                    "nvarchar" => "varchar", "nchar" => "char", "ntext" => "text", "image" => "bytea",
                    "datetime" => "timestamp", "bit" => "boolean", _ => "smallint"
                }, RegexOptions.IgnoreCase);
            }
            parts[i] = s;
        }
        return string.Concat(parts);
    }

    //the path as given where its folder is here (e.g. /var/backups/D:/x.BAK); else a Windows path as SQL Server
    //takes it (D:\Backup\x.BAK, also behind the folder that a file dialog here puts before a typed path) is /Backup/x.BAK
    internal static string LocalPath(string p)
    {
        p = p.Replace('\\', '/');
        int i = p.LastIndexOf(':');
        if (Directory.Exists(Path.GetDirectoryName(p)) || i <= 0 || !char.IsLetter(p[i - 1])) return p;
        return p.Substring(i + 1);
    }

    //pg_dump, pg_restore with the stand-in's own PostgreSQL login
    internal static void Tool(string name, params string[] args)
    {
        var b = new NpgsqlConnectionStringBuilder(Pg);
        var psi = new ProcessStartInfo(name) { RedirectStandardError = true, UseShellExecute = false };
        foreach (string a in new[] { "-h", b.Host, "-p", b.Port.ToString(), "-U", b.Username }.Concat(args)) psi.ArgumentList.Add(a);
        psi.Environment["PGPASSWORD"] = b.Password ?? "";
        using var p = Process.Start(psi);
        string err = p.StandardError.ReadToEnd();
        p.WaitForExit();
        if (p.ExitCode != 0) throw new Exception(name + ": " + err.Trim());
    }
}

class Session
{
    const int PacketSize = 4096;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    readonly TcpClient client;
    readonly NetworkStream net;
    NpgsqlConnection pg;
    string db = "master", user, pass;
    byte packetId;

    internal Session(TcpClient c)
    {
        client = c;
        net = c.GetStream();
    }

    internal void Run()
    {
        try
        {
            while (true)
            {
                byte type;
                byte[] data = Read(out type);
                if (data == null) break;
                if (type == 0x12) Prelogin();
                else if (type == 0x10) { if (!Login(data)) break; }
                else if (type == 0x01) Batch(data);
                else if (type == 0x03) Rpc(data);
                else if (type == 0x06) { var w = Writer(); Done(w, 0xFD, 0x20, 0, 0); Send(w); }
                else { var w = Writer(); Done(w, 0xFD, 0, 0, 0); Send(w); }
            }
        }
        catch (IOException) { }
        catch (Exception e) { Console.WriteLine(e); }
        finally
        {
            pg?.Dispose();
            client.Close();
        }
    }

    byte[] Read(out byte type)
    {
        type = 0;
        var ms = new MemoryStream();
        var h = new byte[8];
        while (true)
        {
            if (!Fill(h)) return null;
            type = h[0];
            var body = new byte[(h[2] << 8 | h[3]) - 8];
            if (!Fill(body)) return null;
            ms.Write(body);
            if ((h[1] & 1) != 0) return ms.ToArray();
        }
    }

    bool Fill(byte[] b)
    {
        int n = 0;
        while (n < b.Length)
        {
            int r = net.Read(b, n, b.Length - n);
            if (r <= 0) return false;
            n += r;
        }
        return true;
    }

    static BinaryWriter Writer() { return new BinaryWriter(new MemoryStream(), Encoding.Unicode); }

    void Send(BinaryWriter w, byte type = 0x04)
    {
        byte[] all = ((MemoryStream)w.BaseStream).ToArray();
        int pos = 0;
        do
        {
            int n = Math.Min(PacketSize - 8, all.Length - pos);
            bool last = pos + n >= all.Length;
            var h = new byte[] { type, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, ++packetId, 0 };
            net.Write(h);
            net.Write(all, pos, n);
            pos += n;
        } while (pos < all.Length);
    }

    void Prelogin()
    {
        //VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS
        byte[][] opts = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
        var w = Writer();
        int off = opts.Length * 5 + 1;
        for (int i = 0; i < opts.Length; i++)
        {
            w.Write((byte)i); w.Write((byte)(off >> 8)); w.Write((byte)off); w.Write((byte)0); w.Write((byte)opts[i].Length);
            off += opts[i].Length;
        }
        w.Write((byte)0xFF);
        foreach (var o in opts) w.Write(o);
        Send(w);
    }

    static string Ucs(byte[] d, int at)
    {
        int off = BitConverter.ToUInt16(d, at), len = BitConverter.ToUInt16(d, at + 2);
        return Encoding.Unicode.GetString(d, off, len * 2);
    }

    bool Login(byte[] d)
    {
        user = Ucs(d, 40);
        int off = BitConverter.ToUInt16(d, 44), len = BitConverter.ToUInt16(d, 46) * 2;
        var pw = new byte[len];
        for (int i = 0; i < len; i++)
        {
            int x = d[off + i] ^ 0xA5;
            pw[i] = (byte)(((x & 0x0F) << 4) | (x >> 4));
        }
        pass = Encoding.Unicode.GetString(pw);
        bool sspi = BitConverter.ToUInt16(d, 80) > 0;
        if (sspi) user = pass = null;
        string want = Ucs(d, 68);
        var w = Writer();
        try
        {
            pg = TdsServer.Open(want, user, pass);
        }
        catch (Exception e)
        {
            Error(w, 18456, "Login failed for user '" + user + "'. " + e.Message);
            Done(w, 0xFD, 2, 0, 0);
            Send(w);
            return false;
        }
        db = want == "" ? "master" : want;
        EnvChange(w, 1, db, "master");
        var c = new MemoryStream();
        c.WriteByte(7); c.WriteByte(5); c.Write(Collation); c.WriteByte(0);
        w.Write((byte)0xE3); w.Write((ushort)c.Length); w.Write(c.ToArray());
        EnvChange(w, 4, PacketSize.ToString(), PacketSize.ToString());
        string prog = "Microsoft SQL Server";
        w.Write((byte)0xAD); w.Write((ushort)(1 + 4 + 1 + prog.Length * 2 + 4));
        w.Write((byte)1); w.Write(new byte[] { 0x74, 0, 0, 4 });
        w.Write((byte)prog.Length); w.Write(Encoding.Unicode.GetBytes(prog));
        w.Write(new byte[] { 16, 0, 0, 0 });
        Done(w, 0xFD, 0, 0, 0);
        Send(w);
        return true;
    }

    static void BVar(BinaryWriter w, string s) { w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

    static void EnvChange(BinaryWriter w, byte type, string nv, string ov)
    {
        w.Write((byte)0xE3); w.Write((ushort)(3 + 2 * (nv.Length + ov.Length)));
        w.Write(type); BVar(w, nv); BVar(w, ov);
    }

    static void Done(BinaryWriter w, byte token, ushort status, ushort cmd, long count)
    {
        w.Write(token); w.Write(status); w.Write(cmd); w.Write(count);
    }

    static void Error(BinaryWriter w, int number, string msg)
    {
        string server = "PelleTroTds";
        w.Write((byte)0xAA); w.Write((ushort)(4 + 1 + 1 + 2 + msg.Length * 2 + 1 + server.Length * 2 + 1 + 4));
        w.Write(number); w.Write((byte)1); w.Write((byte)16);
        w.Write((ushort)msg.Length); w.Write(Encoding.Unicode.GetBytes(msg));
        BVar(w, server); w.Write((byte)0); w.Write(1);
    }

    void Batch(byte[] d)
    {
        int skip = BitConverter.ToInt32(d, 0);
        Execute(Encoding.Unicode.GetString(d, skip, d.Length - skip), new Dictionary<string, object>(), false);
    }

    void Rpc(byte[] d)
    {
        int p = BitConverter.ToInt32(d, 0);
        int nameLen = BitConverter.ToUInt16(d, p); p += 2;
        string proc;
        if (nameLen == 0xFFFF) { proc = BitConverter.ToUInt16(d, p) == 10 ? "sp_executesql" : "proc" + BitConverter.ToUInt16(d, p); p += 2; }
        else { proc = Encoding.Unicode.GetString(d, p, nameLen * 2); p += nameLen * 2; }
        p += 2;
        var values = new List<KeyValuePair<string, object>>();
        while (p < d.Length) values.Add(Param(d, ref p));
        // Only sp_executesql runs here. Any other procedure gives error 2812, even one SQL Server
        // would run.
        if (proc.ToLowerInvariant() != "sp_executesql" || values.Count == 0)
        {
            var w = Writer();
            Error(w, 2812, "Could not find stored procedure '" + proc + "'.");
            Done(w, 0xFE, 2, 0, 0);
            Send(w);
            return;
        }
        var prm = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        foreach (var kv in values.Skip(2)) prm[kv.Key.TrimStart('@')] = kv.Value;
        Execute((string)values[0].Value, prm, true);
    }

    static KeyValuePair<string, object> Param(byte[] d, ref int p)
    {
        int nl = d[p++];
        string name = Encoding.Unicode.GetString(d, p, nl * 2); p += nl * 2;
        p++;
        byte t = d[p++];
        object v = null;
        int len;
        switch (t)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x24: case 0x6E:
                p++; len = d[p++];
                if (len > 0) v = Fixed(t, d, p, len);
                p += len; break;
            case 0x30: case 0x32: case 0x34: case 0x38: case 0x7F: case 0x3B: case 0x3E: case 0x3D: case 0x3C: case 0x7A:
                len = t switch { 0x30 or 0x32 => 1, 0x34 => 2, 0x38 or 0x3B or 0x7A => 4, _ => 8 };
                v = Fixed(t switch { 0x32 => (byte)0x68, 0x3B or 0x3E => (byte)0x6D, 0x3D => (byte)0x6F, 0x3C or 0x7A => (byte)0x6E, _ => (byte)0x26 }, d, p, len);
                p += len; break;
            case 0x6A: case 0x6C:
                p += 2; int scale = d[p++]; len = d[p++];
                if (len > 0)
                {
                    decimal m = 0;
                    for (int i = len - 1; i >= 1; i--) m = m * 256 + d[p + i];
                    v = (d[p] == 1 ? m : -m) / (decimal)Math.Pow(10, scale);
                }
                p += len; break;
            case 0x28: case 0x29: case 0x2A: case 0x2B:
                int sc = t == 0x28 ? 0 : d[p++]; len = d[p++];
                if (len > 0)
                {
                    int tl = t == 0x28 ? 0 : t == 0x2B ? len - 5 : t == 0x29 ? len : len - 3;
                    long ticks = 0;
                    for (int i = tl - 1; i >= 0; i--) ticks = ticks * 256 + d[p + i];
                    ticks = ticks * (long)Math.Pow(10, 7 - sc);
                    int days = t == 0x29 ? 0 : d[p + tl] | d[p + tl + 1] << 8 | d[p + tl + 2] << 16;
                    v = t == 0x29 ? new TimeSpan(ticks) : (object)new DateTime(1, 1, 1).AddDays(days).AddTicks(ticks);
                }
                p += len; break;
            case 0xA5: case 0xA7: case 0xAD: case 0xAF: case 0xE7: case 0xEF:
                int max = BitConverter.ToUInt16(d, p); p += 2;
                if (t == 0xA7 || t == 0xAF || t == 0xE7 || t == 0xEF) p += 5;
                byte[] b = null;
                if (max == 0xFFFF)
                {
                    ulong total = BitConverter.ToUInt64(d, p); p += 8;
                    if (total != ulong.MaxValue)
                    {
                        var ms = new MemoryStream();
                        for (int n = BitConverter.ToInt32(d, p); n > 0; n = BitConverter.ToInt32(d, p)) { ms.Write(d, p + 4, n); p += 4 + n; }
                        p += 4;
                        b = ms.ToArray();
                    }
                }
                else
                {
                    len = BitConverter.ToUInt16(d, p); p += 2;
                    if (len != 0xFFFF) { b = d.Skip(p).Take(len).ToArray(); p += len; }
                }
                v = Bytes(t, b); break;
            case 0x22: case 0x23: case 0x63:
                p += 4;
                if (t != 0x22) p += 5;
                len = BitConverter.ToInt32(d, p); p += 4;
                if (len >= 0) { v = Bytes(t, d.Skip(p).Take(len).ToArray()); p += len; }
                break;
            default:
                throw new NotSupportedException("TDS parameter type 0x" + t.ToString("X2"));
        }
        return new KeyValuePair<string, object>(name, v);
    }

    static object Bytes(byte t, byte[] b)
    {
        if (b == null) return null;
        if (t == 0xE7 || t == 0xEF || t == 0x63) return Encoding.Unicode.GetString(b);
        if (t == 0xA7 || t == 0xAF || t == 0x23) return Encoding.Latin1.GetString(b);
        return b;
    }

    static object Fixed(byte t, byte[] d, int p, int len)
    {
        switch (t)
        {
            case 0x68: return d[p] != 0;
            case 0x6D: return len == 4 ? BitConverter.ToSingle(d, p) : BitConverter.ToDouble(d, p);
            case 0x6F:
                if (len == 4) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(d, p)).AddMinutes(BitConverter.ToUInt16(d, p + 2));
                return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(d, p)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(d, p + 4) / 0.3));
            case 0x24: return new Guid(d.Skip(p).Take(16).ToArray());
            case 0x6E: return len == 4 ? BitConverter.ToInt32(d, p) / 10000m : ((long)BitConverter.ToUInt32(d, p) << 32 | BitConverter.ToUInt32(d, p + 4)) / 10000m;
            default: return len == 1 ? d[p] : len == 2 ? BitConverter.ToInt16(d, p) : len == 4 ? BitConverter.ToInt32(d, p) : (object)BitConverter.ToInt64(d, p);
        }
    }

    void Execute(string sql, Dictionary<string, object> prm, bool rpc)
    {
        var w = Writer();
        byte token = rpc ? (byte)0xFF : (byte)0xFD;
        bool failed = false;
        foreach (string stmt in TdsServer.Split(sql))
        {
            try
            {
                if (Special(stmt, prm, w, token)) continue;
                using var cmd = new NpgsqlCommand(TdsServer.Translate(stmt), pg);
                foreach (var kv in prm)
                    if (Regex.IsMatch(stmt, "@" + Regex.Escape(kv.Key) + @"\b", RegexOptions.IgnoreCase))
                    {
                        var np = new NpgsqlParameter(kv.Key, kv.Value ?? DBNull.Value);
                        if (kv.Value == null || kv.Value is string) np.NpgsqlDbType = NpgsqlDbType.Unknown;
                        cmd.Parameters.Add(np);
                    }
                using var r = cmd.ExecuteReader();
                bool rows = false;
                do
                {
                    if (r.FieldCount > 0) { rows = true; Done(w, token, 0x11, 0xC1, Result(w, r)); }
                } while (r.NextResult());
                if (!rows)
                {
                    bool dml = Regex.IsMatch(stmt, @"^\s*(insert|update|delete)\b", RegexOptions.IgnoreCase);
                    Done(w, token, (ushort)(dml ? 0x11 : 0x01), 0, dml ? r.RecordsAffected : 0);
                }
            }
            catch (Exception e)
            {
                // Errors carry 50000 or 50001 and PostgreSQL's message, not SQL Server's own error
                // number for the failure.
                Error(w, e is PostgresException ? 50000 : 50001, e is PostgresException pe ? pe.MessageText : e.Message);
                Done(w, token, 0x03, 0, 0);
                failed = true;
                break;
            }
        }
        if (rpc)
        {
            w.Write((byte)0x79); w.Write(failed ? 1 : 0);
            Done(w, 0xFE, (ushort)(failed ? 2 : 0), 0, 0);
        }
        else Done(w, 0xFD, (ushort)(failed ? 2 : 0), 0, 0);
        Send(w);
    }

    enum Kind { Bit, Int, Long, Float, Date, Bin, Str }

    static long Result(BinaryWriter w, NpgsqlDataReader r)
    {
        int n = r.FieldCount;
        var kinds = new Kind[n];
        w.Write((byte)0x81); w.Write((ushort)n);
        for (int i = 0; i < n; i++)
        {
            Type t = r.GetFieldType(i);
            // Decimal columns go out as float, and unlisted types such as uuid go out as
            // nvarchar(max), where SQL Server sends decimal and uniqueidentifier.
            kinds[i] = t == typeof(bool) ? Kind.Bit : t == typeof(short) || t == typeof(int) ? Kind.Int : t == typeof(long) ? Kind.Long
                : t == typeof(float) || t == typeof(double) || t == typeof(decimal) ? Kind.Float : t == typeof(DateTime) ? Kind.Date
                : t == typeof(byte[]) ? Kind.Bin : Kind.Str;
            w.Write(0); w.Write((ushort)1);
            switch (kinds[i])
            {
                case Kind.Bit: w.Write((byte)0x68); w.Write((byte)1); break;
                case Kind.Int: w.Write((byte)0x26); w.Write((byte)4); break;
                case Kind.Long: w.Write((byte)0x26); w.Write((byte)8); break;
                case Kind.Float: w.Write((byte)0x6D); w.Write((byte)8); break;
                case Kind.Date: w.Write((byte)0x6F); w.Write((byte)8); break;
                case Kind.Bin: w.Write((byte)0xA5); w.Write((ushort)0xFFFF); break;
                default: w.Write((byte)0xE7); w.Write((ushort)0xFFFF); w.Write(Collation); break;
            }
            BVar(w, r.GetName(i));
        }
        long count = 0;
        while (r.Read())
        {
            count++;
            w.Write((byte)0xD1);
            for (int i = 0; i < n; i++)
            {
                object v = r.IsDBNull(i) ? null : r.GetValue(i);
                switch (kinds[i])
                {
                    case Kind.Bit: if (v == null) w.Write((byte)0); else { w.Write((byte)1); w.Write((bool)v ? (byte)1 : (byte)0); } break;
                    case Kind.Int: if (v == null) w.Write((byte)0); else { w.Write((byte)4); w.Write(Convert.ToInt32(v)); } break;
                    case Kind.Long: if (v == null) w.Write((byte)0); else { w.Write((byte)8); w.Write((long)v); } break;
                    case Kind.Float: if (v == null) w.Write((byte)0); else { w.Write((byte)8); w.Write(Convert.ToDouble(v)); } break;
                    case Kind.Date:
                        if (v == null) { w.Write((byte)0); break; }
                        var dt = (DateTime)v;
                        w.Write((byte)8); w.Write((dt.Date - new DateTime(1900, 1, 1)).Days);
                        w.Write((uint)Math.Min(25919999, Math.Round(dt.TimeOfDay.TotalMilliseconds * 0.3))); break;
                    default:
                        byte[] b = v == null ? null : kinds[i] == Kind.Bin ? (byte[])v : Encoding.Unicode.GetBytes(Convert.ToString(v));
                        if (b == null) { w.Write(ulong.MaxValue); break; }
                        w.Write((ulong)b.Length);
                        if (b.Length > 0) { w.Write(b.Length); w.Write(b); }
                        w.Write(0); break;
                }
            }
        }
        return count;
    }

    //a name or path given as @param, N'text', 'text', [name] or plain
    static string Arg(string s, Dictionary<string, object> prm)
    {
        s = s.Trim();
        if (s.StartsWith("@")) return Convert.ToString(prm.TryGetValue(s.Substring(1), out var v) ? v : "");
        var m = Regex.Match(s, @"^N?'((?:[^']|'')*)'$");
        return m.Success ? m.Groups[1].Value.Replace("''", "'") : s;
    }

    //use, attach, detach, backup, restore, set offline, create and drop database
    bool Special(string stmt, Dictionary<string, object> prm, BinaryWriter w, byte token)
    {
        const RegexOptions I = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        Match m;
        if ((m = Regex.Match(stmt, @"^use\s+(.+)$", I)).Success)
        {
            string to = Arg(m.Groups[1].Value, prm).Trim('[', ']');
            var c = TdsServer.Open(to, user, pass);
            pg.Dispose(); pg = c;
            EnvChange(w, 1, to, db);
            db = to;
        }
        else if ((m = Regex.Match(stmt, @"^exec(?:ute)?\s+sp_(attach|detach)_db\s+(.*)$", I)).Success)
        {
            var a = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (Match x in Regex.Matches(m.Groups[2].Value, @"@(\w+)\s*=\s*(@\w+|N?'(?:[^']|'')*'|[^,\s]+)"))
                a[x.Groups[1].Value] = Arg(x.Groups[2].Value, prm);
            if (m.Groups[1].Value.ToLowerInvariant() == "attach") Attach(a["dbname"], TdsServer.LocalPath(a["filename1"]), TdsServer.LocalPath(a["filename2"]));
            else Detach(a["dbname"]);
        }
        else if ((m = Regex.Match(stmt, @"^backup\s+database\s+(\S+)\s+to\s+disk\s*=\s*(.+)$", I)).Success)
            TdsServer.Tool("pg_dump", "-Fc", "-d", TdsServer.DbName(Arg(m.Groups[1].Value, prm)), "-f", TdsServer.LocalPath(Arg(m.Groups[2].Value, prm)));
        else if ((m = Regex.Match(stmt, @"^restore\s+database\s+(\S+)\s+from\s+disk\s*=\s*(.+?)(\s+with\s+replace)?$", I)).Success)
        {
            string name = TdsServer.DbName(Arg(m.Groups[1].Value, prm));
            if (m.Groups[3].Success) Master("drop database if exists \"" + name + "\" with (force)");
            Restore(name, TdsServer.LocalPath(Arg(m.Groups[2].Value, prm)));
        }
        else if ((m = Regex.Match(stmt, @"^alter\s+database\s+(.+?)\s+set\s+offline\b", I)).Success)
            Master("select count(pg_terminate_backend(pid)) from pg_stat_activity where datname='" + TdsServer.DbName(m.Groups[1].Value).Replace("'", "''") + "' and pid<>pg_backend_pid()");
        else if ((m = Regex.Match(stmt, @"^(create|drop)\s+database\s+(.+)$", I)).Success)
        {
            string name = TdsServer.DbName(Arg(m.Groups[2].Value, prm));
            bool drop = m.Groups[1].Value.ToLowerInvariant() == "drop";
            if (drop && pg.Database == name) { var c = TdsServer.Open("master", user, pass); pg.Dispose(); pg = c; db = "master"; }
            Master(m.Groups[1].Value + " database \"" + name.Replace("\"", "\"\"") + "\"" + (drop ? " with (force)" : ""));
        }
        else return false;
        Done(w, token, 0x01, 0, 0);
        return true;
    }

    void Master(string sql)
    {
        using var c = TdsServer.Open("master", user, pass);
        new NpgsqlCommand(sql, c).ExecuteNonQuery();
    }

    void Restore(string name, string dump)
    {
        if (!File.Exists(dump)) throw new Exception("Cannot open backup device '" + dump + "'.");
        Master("create database \"" + name + "\" template template0");
        try
        {
            TdsServer.Tool("pg_restore", "--no-owner", "-d", name, dump);
        }
        catch
        {
            Master("drop database \"" + name + "\" with (force)");
            throw;
        }
    }

    //a .mdf holds a pg_dump archive; the _Log.ldf beside it names the database
    void Attach(string dbname, string mdf, string ldf)
    {
        if (!File.Exists(ldf)) throw new Exception("Unable to open the physical file \"" + ldf + "\".");
        string name = TdsServer.DbName(dbname);
        Restore(name, mdf);
        Master("comment on database \"" + name + "\" is '" + (mdf + "|" + ldf).Replace("'", "''") + "'");
    }

    void Detach(string dbname)
    {
        string name = TdsServer.DbName(dbname);
        string files;
        using (var c = TdsServer.Open("master", user, pass))
            files = TdsServer.Scalar(c, "select coalesce(shobj_description(oid,'pg_database'),'') from pg_database where datname=@n", name);
        string[] f = files.Split('|');
        if (f.Length != 2) f = new[] { Path.Combine(TdsServer.DataDir, dbname + ".mdf"), Path.Combine(TdsServer.DataDir, dbname + "_Log.ldf") };
        TdsServer.Tool("pg_dump", "-Fc", "-d", name, "-f", f[0]);
        File.WriteAllText(f[1], "PelleTro TDS stand-in log file of database " + dbname + ", " + DateTime.Now.ToString("s") + "\n");
        Master("drop database \"" + name + "\" with (force)");
    }
}
