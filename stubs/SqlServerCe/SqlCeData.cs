// Stand-in for Microsoft SQL Server Compact (System.Data.SqlServerCe) over SQLite (Mono.Data.Sqlite),
// written for this project: data reader, data adapter and command builder, only as far as the add-in
// calls them.
using System.Collections;
using System.Data.Common;
using System.Globalization;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Rows from SQLite as SQL Server Compact gives them: integers as Int32 (bigint columns excepted),
    /// datetime columns read even when they hold culture-formatted text, and errors as SqlCeException.
    /// </summary>
    public sealed class SqlCeDataReader : DbDataReader
    {
        readonly SqliteCommand command;
        readonly SqliteDataReader inner;
        readonly SqlCeConnection closeOnClose;

        internal SqlCeDataReader(SqliteCommand command, SqliteDataReader inner, SqlCeConnection closeOnClose)
        {
            this.command = command; this.inner = inner; this.closeOnClose = closeOnClose;
        }

        static T Guard<T>(Func<T> f)
        {
            try { return f(); }
            catch (Exception e) when (SqlCeException.IsEngineError(e)) { throw SqlCeException.From(e); }
        }

        bool AsInt32(int i)
        {
            string decl = inner.GetDataTypeName(i) ?? "";
            return decl.IndexOf("bigint", StringComparison.OrdinalIgnoreCase) < 0;
        }

        public override Type GetFieldType(int i)
        {
            return Guard(() =>
            {
                Type t = inner.GetFieldType(i);
                return t == typeof(long) && AsInt32(i) ? typeof(int) : t;
            });
        }

        public override object GetValue(int i)
        {
            return Guard(() =>
            {
                object v;
                try { v = inner.GetValue(i); }
                catch (FormatException) when (inner.GetFieldType(i) == typeof(DateTime)) { v = LooseDate(i); }
                if (v is long && AsInt32(i))
                {
                    long l = (long)v;
                    if (l >= int.MinValue && l <= int.MaxValue) return (object)(int)l;
                }
                return v;
            });
        }

        // A datetime column holding text such as "12/18/2026 10:04:53" or "2026/12/18 10:04:53".
        object LooseDate(int i)
        {
            string s = inner.GetString(i);
            DateTime d;
            if (DateTime.TryParse(s, CultureInfo.CurrentCulture, DateTimeStyles.None, out d)
                || DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
                || DateTime.TryParse(s, CultureInfo.GetCultureInfo("ja-JP"), DateTimeStyles.None, out d))
                return d;
            throw new FormatException("String '" + s + "' was not recognized as a valid DateTime.");
        }

        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }

        public override bool Read() { return Guard(() => inner.Read()); }
        public override bool NextResult() { return Guard(() => inner.NextResult()); }
        public override int FieldCount { get { return inner.FieldCount; } }
        public override bool HasRows { get { return inner.HasRows; } }
        public override bool IsClosed { get { return inner.IsClosed; } }
        public override int RecordsAffected { get { return inner.RecordsAffected; } }
        public override int Depth { get { return inner.Depth; } }
        public override object this[int i] { get { return GetValue(i); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
        public override string GetName(int i) { return inner.GetName(i); }
        public override int GetOrdinal(string name) { return Guard(() => inner.GetOrdinal(name)); }
        public override string GetDataTypeName(int i) { return inner.GetDataTypeName(i); }
        public override DataTable GetSchemaTable() { return Guard(() => inner.GetSchemaTable()); }
        public override bool IsDBNull(int i) { return Guard(() => inner.IsDBNull(i)); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

        public override bool GetBoolean(int i) { return Convert.ToBoolean(GetValue(i), CultureInfo.InvariantCulture); }
        public override byte GetByte(int i) { return Guard(() => Convert.ToByte(GetValue(i), CultureInfo.InvariantCulture)); }
        public override char GetChar(int i) { return Guard(() => Convert.ToChar(GetValue(i), CultureInfo.InvariantCulture)); }
        public override DateTime GetDateTime(int i) { return Guard(() => Convert.ToDateTime(GetValue(i), CultureInfo.InvariantCulture)); }
        public override decimal GetDecimal(int i) { return Guard(() => Convert.ToDecimal(GetValue(i), CultureInfo.InvariantCulture)); }
        public override double GetDouble(int i) { return Guard(() => Convert.ToDouble(GetValue(i), CultureInfo.InvariantCulture)); }
        public override float GetFloat(int i) { return Guard(() => Convert.ToSingle(GetValue(i), CultureInfo.InvariantCulture)); }
        public override Guid GetGuid(int i) { return Guard(() => inner.GetGuid(i)); }
        public override short GetInt16(int i) { return Guard(() => Convert.ToInt16(GetValue(i), CultureInfo.InvariantCulture)); }
        public override int GetInt32(int i) { return Guard(() => Convert.ToInt32(GetValue(i), CultureInfo.InvariantCulture)); }
        public override long GetInt64(int i) { return Guard(() => Convert.ToInt64(GetValue(i), CultureInfo.InvariantCulture)); }
        public override string GetString(int i) { return Guard(() => inner.GetString(i)); }
        public override long GetBytes(int i, long o, byte[] b, int bo, int n) { return Guard(() => inner.GetBytes(i, o, b, bo, n)); }
        public override long GetChars(int i, long o, char[] b, int bo, int n) { return Guard(() => inner.GetChars(i, o, b, bo, n)); }

        public override void Close()
        {
            inner.Close();
            command.Dispose();
            if (closeOnClose != null) closeOnClose.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }
    }

    public sealed class SqlCeDataAdapter : DbDataAdapter, IDbDataAdapter
    {
        SqlCeCommand select, insert, update, delete;
        internal event Action<RowUpdatingEventArgs> Updating;

        public SqlCeDataAdapter() { }
        public SqlCeDataAdapter(SqlCeCommand selectCommand) { select = selectCommand; }
        public SqlCeDataAdapter(string selectCommandText, SqlCeConnection selectConnection)
        {
            select = new SqlCeCommand(selectCommandText, selectConnection);
        }
        public SqlCeDataAdapter(string selectCommandText, string selectConnectionString)
            : this(selectCommandText, new SqlCeConnection(selectConnectionString)) { }

        public new SqlCeCommand SelectCommand { get { return select; } set { select = value; } }
        public new SqlCeCommand InsertCommand { get { return insert; } set { insert = value; } }
        public new SqlCeCommand UpdateCommand { get { return update; } set { update = value; } }
        public new SqlCeCommand DeleteCommand { get { return delete; } set { delete = value; } }

        IDbCommand IDbDataAdapter.SelectCommand { get { return select; } set { select = (SqlCeCommand)value; } }
        IDbCommand IDbDataAdapter.InsertCommand { get { return insert; } set { insert = (SqlCeCommand)value; } }
        IDbCommand IDbDataAdapter.UpdateCommand { get { return update; } set { update = (SqlCeCommand)value; } }
        IDbCommand IDbDataAdapter.DeleteCommand { get { return delete; } set { delete = (SqlCeCommand)value; } }

        protected override void OnRowUpdating(RowUpdatingEventArgs value)
        {
            var h = Updating;
            if (h != null) h(value);
        }

        protected override int Fill(DataSet dataSet, int startRecord, int maxRecords, string srcTable, IDbCommand command, CommandBehavior behavior)
        {
            try { return base.Fill(dataSet, startRecord, maxRecords, srcTable, command, behavior); }
            catch (Exception e) when (SqlCeException.IsEngineError(e)) { throw SqlCeException.From(e); }
        }

        protected override int Fill(DataTable[] dataTables, int startRecord, int maxRecords, IDbCommand command, CommandBehavior behavior)
        {
            try { return base.Fill(dataTables, startRecord, maxRecords, command, behavior); }
            catch (Exception e) when (SqlCeException.IsEngineError(e)) { throw SqlCeException.From(e); }
        }

        protected override int Update(DataRow[] dataRows, DataTableMapping tableMapping)
        {
            try { return base.Update(dataRows, tableMapping); }
            catch (Exception e) when (SqlCeException.IsEngineError(e)) { throw SqlCeException.From(e); }
        }
    }

    /// <summary>Makes the INSERT, UPDATE and DELETE an adapter's Update needs from its SELECT.</summary>
    public sealed class SqlCeCommandBuilder : DbCommandBuilder
    {
        readonly Action<RowUpdatingEventArgs> handler;

        public SqlCeCommandBuilder()
        {
            handler = RowUpdatingHandler;
            QuotePrefix = "[";
            QuoteSuffix = "]";
        }

        public SqlCeCommandBuilder(SqlCeDataAdapter adapter) : this() { DataAdapter = adapter; }

        public new SqlCeDataAdapter DataAdapter
        {
            get { return (SqlCeDataAdapter)base.DataAdapter; }
            set { base.DataAdapter = value; }
        }

        public new SqlCeCommand GetInsertCommand() { return (SqlCeCommand)base.GetInsertCommand(); }
        public new SqlCeCommand GetUpdateCommand() { return (SqlCeCommand)base.GetUpdateCommand(); }
        public new SqlCeCommand GetDeleteCommand() { return (SqlCeCommand)base.GetDeleteCommand(); }

        /// <summary>
        /// This stub leaves each parameter as the base builder made it. The real
        /// SqlCeCommandBuilder sets the parameter's SqlDbType and related facets here from the
        /// column's schema row.
        /// </summary>
        protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause) { }
        protected override string GetParameterName(int parameterOrdinal) { return "@p" + parameterOrdinal.ToString(CultureInfo.InvariantCulture); }
        protected override string GetParameterName(string parameterName) { return "@" + parameterName; }
        protected override string GetParameterPlaceholder(int parameterOrdinal) { return GetParameterName(parameterOrdinal); }

        protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
        {
            var a = (SqlCeDataAdapter)adapter;
            if (adapter == base.DataAdapter) a.Updating -= handler; else a.Updating += handler;
        }
    }
}
