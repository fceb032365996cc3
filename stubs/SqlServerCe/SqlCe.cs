// Stand-in for Microsoft SQL Server Compact (System.Data.SqlServerCe) over SQLite (Mono.Data.Sqlite),
// written for this project: connection, command, parameters, transaction and exception, only as far as
// the add-in calls them.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>Every engine error surfaces as this exception, as with SQL Server Compact.</summary>
    [Serializable]
    public class SqlCeException : DbException
    {
        /// <summary>
        /// This exception holds only a message and an inner exception. The library's SqlCeException
        /// also carries an Errors collection and a NativeError number, which this stub does not
        /// provide.
        /// </summary>
        public SqlCeException(string message) : base(message) { }
        public SqlCeException(string message, Exception inner) : base(message, inner) { }

        // Errors raised by the engine or while converting the values it returns.
        internal static bool IsEngineError(Exception e)
        {
            if (e is SqlCeException) return false;
            if (e is SqliteException || e is FormatException || e is InvalidCastException || e is OverflowException) return true;
            return e is ArgumentException && e.InnerException != null && IsEngineError(e.InnerException);
        }

        internal static SqlCeException From(Exception e)
        {
            var se = e as SqliteException;
            string msg = se != null ? se.Message.Replace("SQLite error\r\n", "").Replace("SQLite error\n", "") : e.Message;
            return new SqlCeException(msg, e);
        }
    }

    public sealed class SqlCeConnection : DbConnection
    {
        string connectionString = "";
        SqliteConnection inner;
        internal SqlCeTransaction CurrentTransaction;

        public SqlCeConnection() { }
        public SqlCeConnection(string connectionString) { this.connectionString = connectionString ?? ""; }

        internal SqliteConnection Inner { get { return inner; } }

        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                if (State != ConnectionState.Closed) throw new InvalidOperationException("The connection string cannot be changed while the connection is open.");
                connectionString = value ?? "";
            }
        }

        public override string Database { get { return DataSource; } }
        public override string DataSource { get { return FilePath(connectionString); } }
        /// <summary>
        /// This is a fixed text built from the SQLite version, not the SQL Server Compact build
        /// number that the library reports.
        /// </summary>
        public override string ServerVersion { get { return "4.0 (SQLite " + SqliteConnection.SQLiteVersion + ")"; } }
        public override ConnectionState State { get { return inner == null ? ConnectionState.Closed : inner.State; } }

        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }

        public override void Open()
        {
            if (inner != null) throw new InvalidOperationException("The connection is already Open (state=Open).");
            string path = FilePath(connectionString);
            if (path.Length == 0 || !File.Exists(path))
                throw new SqlCeException("The database file cannot be found. Check the path to the database. [ Data Source = " + path + " ]");
            var c = new SqliteConnection("Data Source=" + path + ";FailIfMissing=True;Default Timeout=5;Pooling=False;Journal Mode=Default");
            try
            {
                c.Open();
            }
            catch (Exception e) when (SqlCeException.IsEngineError(e))
            {
                c.Dispose();
                throw SqlCeException.From(e);
            }
            inner = c;
            Pragma("PRAGMA busy_timeout=5000");
            // WAL lets another connection write while this one holds an open (reading) transaction.
            // ("Journal Mode=Default" above keeps Mono.Data.Sqlite from setting DELETE on every Open,
            // which fails while another connection holds a transaction.)
            Pragma("PRAGMA journal_mode=WAL");
            OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
        }

        void Pragma(string sql)
        {
            try
            {
                using (var cmd = inner.CreateCommand()) { cmd.CommandText = sql; cmd.ExecuteScalar(); }
            }
            catch (SqliteException) { } // a read-only file keeps its journal mode
        }

        public override void Close()
        {
            if (inner == null) return;
            CurrentTransaction = null;
            inner.Close();
            inner.Dispose();
            inner = null;
            OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        public new SqlCeTransaction BeginTransaction() { return BeginTransaction(IsolationLevel.ReadCommitted); }
        public new SqlCeTransaction BeginTransaction(IsolationLevel isolationLevel) { return (SqlCeTransaction)BeginDbTransaction(isolationLevel); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            if (inner == null) throw new InvalidOperationException("BeginTransaction requires an open and available Connection. The connection's current state is Closed.");
            // A second open transaction on the same connection is refused here. SQL Server Compact
            // allows transactions to be nested.
            if (CurrentTransaction != null) throw new InvalidOperationException("This connection already has an open transaction.");
            if (isolationLevel == IsolationLevel.Unspecified) isolationLevel = IsolationLevel.ReadCommitted;
            try
            {
                // A deferred BEGIN takes no write lock until the transaction writes, as SQL CE's
                // ReadCommitted default does not block other connections' writes.
#pragma warning disable 618
                var t = inner.BeginTransaction(true);
#pragma warning restore 618
                // The isolation level is only stored and handed back by IsolationLevel. Every
                // level gets the same deferred SQLite transaction, whereas SQL Server Compact
                // locks according to the level asked for.
                CurrentTransaction = new SqlCeTransaction(this, t, isolationLevel);
                return CurrentTransaction;
            }
            catch (Exception e) when (SqlCeException.IsEngineError(e)) { throw SqlCeException.From(e); }
        }

        public new SqlCeCommand CreateCommand() { return new SqlCeCommand(null, this); }
        protected override DbCommand CreateDbCommand() { return CreateCommand(); }

        // "Data Source=<path>;Password=;Persist Security Info=False": only the path counts.
        static string FilePath(string cs)
        {
            // Only the Data Source key is read. A Password or any other setting in the string has
            // no effect here, while SQL Server Compact uses the password to open an encrypted
            // file.
            foreach (string part in (cs ?? "").Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq < 0) continue;
                string key = Regex.Replace(part.Substring(0, eq), @"\s+", " ").Trim();
                if (string.Equals(key, "Data Source", StringComparison.OrdinalIgnoreCase)
                    || string.Equals(key, "DataSource", StringComparison.OrdinalIgnoreCase))
                    return ResolvePath(part.Substring(eq + 1));
            }
            return "";
        }

        // Windows spelling to this machine: '\' to '/', no drive letter, no doubled '/', and names
        // matched without regard to case when the exact spelling does not exist.
        static string ResolvePath(string p)
        {
            // A Windows path is mapped onto this machine, unlike the library, which opens the path
            // as written. For example, C:\Data\a.sdf is looked for as /Data/a.sdf, and each name
            // is matched without regard to case when the exact spelling is missing.
            p = p.Trim().Trim('"', '\'').Replace('\\', '/');
            if (p.Length >= 2 && char.IsLetter(p[0]) && p[1] == ':') p = p.Substring(2);
            while (p.Contains("//")) p = p.Replace("//", "/");
            if (p.Length == 0 || File.Exists(p)) return p;
            string cur = p.StartsWith("/") ? "/" : ".";
            foreach (string name in p.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string next = Path.Combine(cur, name);
                if (!File.Exists(next) && !Directory.Exists(next))
                {
                    if (!Directory.Exists(cur)) return p;
                    next = Directory.EnumerateFileSystemEntries(cur).FirstOrDefault(
                        e => string.Equals(Path.GetFileName(e), name, StringComparison.OrdinalIgnoreCase));
                    if (next == null) return p;
                }
                cur = next;
            }
            return cur.StartsWith("./") ? cur.Substring(2) : cur;
        }
    }

    public sealed class SqlCeTransaction : DbTransaction
    {
        SqlCeConnection connection;
        SqliteTransaction inner;
        readonly IsolationLevel level;

        internal SqlCeTransaction(SqlCeConnection connection, SqliteTransaction inner, IsolationLevel level)
        {
            this.connection = connection; this.inner = inner; this.level = level;
        }

        internal SqliteTransaction Inner { get { return inner; } }
        public new SqlCeConnection Connection { get { return connection; } }
        protected override DbConnection DbConnection { get { return connection; } }
        public override IsolationLevel IsolationLevel { get { return level; } }

        public override void Commit() { Finish(true); }
        public override void Rollback() { Finish(false); }

        void Finish(bool commit)
        {
            if (inner == null || connection == null || connection.State != ConnectionState.Open)
                throw new InvalidOperationException("This SqlCeTransaction has completed; it is no longer usable.");
            try
            {
                if (commit) inner.Commit(); else inner.Rollback();
            }
            catch (Exception e) when (SqlCeException.IsEngineError(e)) { throw SqlCeException.From(e); }
            finally { Done(); }
        }

        void Done()
        {
            if (connection != null && connection.CurrentTransaction == this) connection.CurrentTransaction = null;
            inner = null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && inner != null)
            {
                try { if (connection != null && connection.State == ConnectionState.Open) inner.Rollback(); }
                catch (SqliteException) { }
                Done();
            }
            base.Dispose(disposing);
        }
    }

    public sealed class SqlCeParameter : DbParameter
    {
        string name = "";
        DbType dbType = DbType.String;
        bool dbTypeSet;

        public SqlCeParameter() { }
        public SqlCeParameter(string name, object value) { ParameterName = name; Value = value; }

        public override DbType DbType { get { return dbType; } set { dbType = value; dbTypeSet = true; } }
        internal bool DbTypeSet { get { return dbTypeSet; } }
        public override void ResetDbType() { dbType = DbType.String; dbTypeSet = false; }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get { return name; } set { name = value ?? ""; } }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; } = "";
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get; set; }
        public override string ToString() { return name; }
    }

    public sealed class SqlCeParameterCollection : DbParameterCollection
    {
        readonly List<SqlCeParameter> items = new List<SqlCeParameter>();

        public SqlCeParameter Add(SqlCeParameter value) { items.Add(value); return value; }
        public SqlCeParameter AddWithValue(string parameterName, object value) { return Add(new SqlCeParameter(parameterName, value)); }
        public new SqlCeParameter this[int index] { get { return items[index]; } set { items[index] = value; } }
        public new SqlCeParameter this[string name] { get { return items[Find(name)]; } set { items[Find(name)] = value; } }

        public override int Add(object value) { items.Add((SqlCeParameter)value); return items.Count - 1; }
        public override void AddRange(Array values) { foreach (object v in values) Add(v); }
        public override void Clear() { items.Clear(); }
        public override bool Contains(object value) { return items.Contains(value as SqlCeParameter); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)items).CopyTo(array, index); }
        public override int Count { get { return items.Count; } }
        public override IEnumerator GetEnumerator() { return items.GetEnumerator(); }
        public override int IndexOf(object value) { return items.IndexOf(value as SqlCeParameter); }
        public override int IndexOf(string parameterName)
        {
            string n = Bare(parameterName);
            return items.FindIndex(p => string.Equals(Bare(p.ParameterName), n, StringComparison.OrdinalIgnoreCase));
        }
        public override void Insert(int index, object value) { items.Insert(index, (SqlCeParameter)value); }
        public override bool IsFixedSize { get { return false; } }
        public override bool IsReadOnly { get { return false; } }
        public override bool IsSynchronized { get { return false; } }
        public override void Remove(object value) { items.Remove(value as SqlCeParameter); }
        public override void RemoveAt(int index) { items.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { items.RemoveAt(Find(parameterName)); }
        public override object SyncRoot { get { return items; } }
        protected override DbParameter GetParameter(int index) { return items[index]; }
        protected override DbParameter GetParameter(string parameterName) { return items[Find(parameterName)]; }
        protected override void SetParameter(int index, DbParameter value) { items[index] = (SqlCeParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { items[Find(parameterName)] = (SqlCeParameter)value; }

        int Find(string name)
        {
            int i = IndexOf(name);
            if (i < 0) throw new IndexOutOfRangeException("No parameter named '" + name + "'.");
            return i;
        }

        static string Bare(string n) { return (n ?? "").TrimStart('@', ':', '$'); }
    }

    public sealed class SqlCeCommand : DbCommand
    {
        string commandText = "";
        SqlCeConnection connection;
        SqlCeTransaction transaction;
        readonly SqlCeParameterCollection parameters = new SqlCeParameterCollection();

        public SqlCeCommand() { }
        public SqlCeCommand(string commandText) { CommandText = commandText; }
        public SqlCeCommand(string commandText, SqlCeConnection connection) { CommandText = commandText; this.connection = connection; }
        public SqlCeCommand(string commandText, SqlCeConnection connection, SqlCeTransaction transaction)
            : this(commandText, connection) { this.transaction = transaction; }

        public override string CommandText { get { return commandText; } set { commandText = value ?? ""; } }
        public override int CommandTimeout { get; set; }
        /// <summary>
        /// CommandType is stored but never read by Build, so the text always runs as SQL. SQL
        /// Server Compact instead opens a table by name for TableDirect.
        /// </summary>
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.Both;
        public new SqlCeConnection Connection { get { return connection; } set { connection = value; } }
        protected override DbConnection DbConnection { get { return connection; } set { connection = (SqlCeConnection)value; } }
        public new SqlCeTransaction Transaction { get { return transaction; } set { transaction = value; } }
        protected override DbTransaction DbTransaction { get { return transaction; } set { transaction = (SqlCeTransaction)value; } }
        public new SqlCeParameterCollection Parameters { get { return parameters; } }
        protected override DbParameterCollection DbParameterCollection { get { return parameters; } }

        public override void Cancel() { }
        /// <summary>
        /// Prepare does nothing in this stub, and a fresh SQLite command is built for every
        /// execution. SQL Server Compact prepares the command on the data source.
        /// </summary>
        public override void Prepare() { }
        public new SqlCeParameter CreateParameter() { return new SqlCeParameter(); }
        protected override DbParameter CreateDbParameter() { return CreateParameter(); }

        public override int ExecuteNonQuery()
        {
            using (var c = Build("ExecuteNonQuery"))
            {
                try { return c.ExecuteNonQuery(); }
                catch (Exception e) when (SqlCeException.IsEngineError(e)) { throw SqlCeException.From(e); }
            }
        }

        // First column of the first row (null when there is none); integers as Int32.
        public override object ExecuteScalar()
        {
            using (var r = ExecuteReader("ExecuteScalar", CommandBehavior.Default))
                return r.Read() && r.FieldCount > 0 ? r.GetValue(0) : null;
        }

        public new SqlCeDataReader ExecuteReader() { return ExecuteReader("ExecuteReader", CommandBehavior.Default); }
        public new SqlCeDataReader ExecuteReader(CommandBehavior behavior) { return ExecuteReader("ExecuteReader", behavior); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return ExecuteReader("ExecuteReader", behavior); }

        SqlCeDataReader ExecuteReader(string method, CommandBehavior behavior)
        {
            var c = Build(method);
            try
            {
                // CloseConnection is honoured by the wrapper, not by the inner reader.
                return new SqlCeDataReader(c, c.ExecuteReader(behavior & ~CommandBehavior.CloseConnection),
                    (behavior & CommandBehavior.CloseConnection) != 0 ? connection : null);
            }
            catch (Exception e) when (SqlCeException.IsEngineError(e)) { c.Dispose(); throw SqlCeException.From(e); }
        }

        // The SQLite command that runs this one: SQL rewritten, parameters copied, and enlisted in the
        // connection's open transaction when none is set on the command.
        SqliteCommand Build(string method)
        {
            if (connection == null) throw new InvalidOperationException(method + ": Connection property has not been initialized.");
            if (connection.State != ConnectionState.Open)
                throw new InvalidOperationException(method + " requires an open and available Connection. The connection's current state is Closed.");
            var c = connection.Inner.CreateCommand();
            c.CommandText = SqlText.Rewrite(commandText);
            var tx = transaction != null && transaction.Inner != null ? transaction : connection.CurrentTransaction;
            if (tx != null && tx.Inner != null) c.Transaction = tx.Inner;
            foreach (SqlCeParameter p in parameters)
            {
                string name = p.ParameterName;
                if (name.Length > 0 && "@:$".IndexOf(name[0]) < 0) name = "@" + name;
                if (p.Value == null)
                {
                    c.Dispose();
                    throw new SqlCeException("The parameterized query expects the parameter '" + name + "', which was not supplied (its Value is null).");
                }
                var sp = c.CreateParameter();
                sp.ParameterName = name;
                if (p.DbTypeSet) sp.DbType = p.DbType;
                sp.Value = p.Value;
                c.Parameters.Add(sp);
            }
            return c;
        }
    }

    // SQL Server Compact dialect that SQLite does not take, rewritten before execution.
    static class SqlText
    {
        /// <summary>
        /// Any style number after the literal is matched and dropped. The date is read by IsoDate's
        /// formats, not by the style as SQL Server Compact's CONVERT does.
        /// </summary>
        static readonly Regex Convert102 = new Regex(
            @"\bCONVERT\s*\(\s*DATETIME\s*,\s*'([^']*)'\s*(?:,\s*\d+\s*)?\)",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        static readonly string[] DateForms = {
            "yyyy/M/d", "yyyy.M.d", "yyyy-M-d", "yyyy/M/d H:m:s", "yyyy.M.d H:m:s", "yyyy-M-d H:m:s",
            "yyyy/M/d H:m", "yyyy.M.d H:m", "yyyy-M-d H:m", "yyyyMMdd" };

        /// <summary>
        /// Only N'' prefixes and CONVERT(DATETIME, 'literal') are rewritten. Any other SQL Server
        /// Compact syntax reaches SQLite unchanged.
        /// </summary>
        internal static string Rewrite(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            return Convert102.Replace(DropNPrefix(sql), m => "datetime('" + IsoDate(m.Groups[1].Value) + "')");
        }

        // N'text' -> 'text': only an N standing alone before a quote, never inside a literal, a quoted
        // name or at the end of an identifier (IN (N'1') changes, COLUMN'x' does not).
        static string DropNPrefix(string sql)
        {
            if (sql.IndexOf('\'') < 0) return sql;
            var sb = new StringBuilder(sql.Length);
            int i = 0;
            while (i < sql.Length)
            {
                char c = sql[i];
                if (c == '\'' || c == '"' || c == '[')
                {
                    char close = c == '[' ? ']' : c;
                    int j = i + 1;
                    while (j < sql.Length)
                    {
                        if (sql[j] == close)
                        {
                            if (close != ']' && j + 1 < sql.Length && sql[j + 1] == close) { j += 2; continue; }
                            break;
                        }
                        j++;
                    }
                    int end = Math.Min(j, sql.Length - 1);
                    sb.Append(sql, i, end - i + 1);
                    i = end + 1;
                    continue;
                }
                if ((c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\'' && (i == 0 || !IsNameChar(sql[i - 1])))
                {
                    i++;
                    continue;
                }
                sb.Append(c);
                i++;
            }
            return sb.ToString();
        }

        static bool IsNameChar(char c) { return char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '$' || c == '#'; }

        static string IsoDate(string s)
        {
            DateTime d;
            s = s.Trim();
            if (DateTime.TryParseExact(s, DateForms, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                || DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d))
                return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            return s.Replace('/', '-').Replace('.', '-');
        }
    }
}
