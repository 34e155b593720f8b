// Stand-in for SQL Server Compact 4.0 (System.Data.SqlServerCe), which can't be had on Linux.
// The .sdf file is a SQLite database (System.Data.SQLite); SQL Server's T-SQL, as the service writes it
// and as EF6's SQL Server generator makes it, is rewritten in the few forms SQLite lacks.
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.SqlServer;
using System.Data.SQLite;
using System.Text.RegularExpressions;

namespace System.Data.SqlServerCe
{
    public class SqlCeEngine
    {
        private readonly string connectString;

        public SqlCeEngine(string connectString)
        {
            this.connectString = connectString;
        }

        /// <summary>
        /// This stub only opens a connection, and SQLite creates a missing file on open. SQL Server
        /// Compact's CreateDatabase throws when the file already exists.
        /// </summary>
        public void CreateDatabase()
        {
            using (var conn = new SqlCeConnection(connectString))
                conn.Open();
        }
    }

    public class SqlCeConnection : DbConnection
    {
        internal readonly SQLiteConnection Inner = new SQLiteConnection();

        public SqlCeConnection() { Inner.StateChange += (s, e) => OnStateChange(e); }
        public SqlCeConnection(string connectString) : this() { ConnectionString = connectString; }

        // no enlisting in an ambient transaction: each enlisted connection would hold SQLite's write lock against the others
        public override string ConnectionString { get => Inner.ConnectionString; set => Inner.ConnectionString = new SQLiteConnectionStringBuilder(value) { Enlist = false }.ToString(); }
        /// <summary>
        /// The transaction is ignored here. SQL Server Compact's connection enlists in it.
        /// </summary>
        public override void EnlistTransaction(System.Transactions.Transaction transaction) { }
        public override string Database => "";
        public override string DataSource => Inner.DataSource;
        public override string ServerVersion => "4.0";
        public override ConnectionState State => Inner.State;
        protected override DbProviderFactory DbProviderFactory => SqlCeProviderFactory.Instance;
        public override void Open() => Inner.Open();
        public override void Close() => Inner.Close();
        public override void ChangeDatabase(string databaseName) { }
        protected override DbTransaction BeginDbTransaction(IsolationLevel il) => Inner.BeginTransaction(il);
        protected override DbCommand CreateDbCommand() => new SqlCeCommand { Connection = this };
        protected override void Dispose(bool disposing) { if (disposing) Inner.Dispose(); base.Dispose(disposing); }
    }

    public class SqlCeCommand : DbCommand, ICloneable
    {
        private readonly SQLiteCommand inner = new SQLiteCommand();
        private SqlCeConnection connection;

        public override string CommandText { get; set; }
        public override int CommandTimeout { get => inner.CommandTimeout; set => inner.CommandTimeout = value; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        public new SqlCeConnection Connection { get => connection; set => connection = value; }
        protected override DbConnection DbConnection { get => connection; set => connection = (SqlCeConnection)value; }
        /// <summary>
        /// This is SQLite's collection rather than SqlCeParameterCollection, so the parameters
        /// added are SQLiteParameter objects.
        /// </summary>
        public new SQLiteParameterCollection Parameters => inner.Parameters;
        protected override DbParameterCollection DbParameterCollection => inner.Parameters;
        protected override DbTransaction DbTransaction { get => inner.Transaction; set => inner.Transaction = (SQLiteTransaction)value; }

        public override void Cancel() => inner.Cancel();
        protected override void Dispose(bool disposing) { if (disposing) inner.Dispose(); base.Dispose(disposing); }
        /// <summary>
        /// Prepare does nothing here. The T-SQL is only rewritten and handed to SQLite when the
        /// command runs. SQL Server Compact compiles the command on Prepare.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() => inner.CreateParameter();
        public override int ExecuteNonQuery() => Prepared().ExecuteNonQuery();
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => Prepared().ExecuteReader(behavior);

        // SQL CE answers COUNT, MAX of an int column and the like as Int32
        public override object ExecuteScalar()
        {
            object o = Prepared().ExecuteScalar();
            return o is long l && l >= int.MinValue && l <= int.MaxValue ? (int)l : o;
        }

        public object Clone()
        {
            var c = new SqlCeCommand { CommandText = CommandText, CommandType = CommandType, Connection = connection };
            foreach (SQLiteParameter p in inner.Parameters)
                c.inner.Parameters.Add((SQLiteParameter)((ICloneable)p).Clone());
            return c;
        }

        private SQLiteCommand Prepared()
        {
            inner.Connection = connection.Inner;
            inner.CommandText = ToSQLite(CommandText);
            return inner;
        }

        internal static string ToSQLite(string sql)
        {
            sql = sql.Replace("[dbo].", "").Replace("scope_identity()", "last_insert_rowid()").Replace("@@ROWCOUNT", "changes()").Replace("NEWID()", "lower(hex(randomblob(16)))");
            sql = Regex.Replace(sql, @"\bN'", "'");
            sql = Regex.Replace(sql, @"^INSERT \[", "INSERT INTO [", RegexOptions.Multiline);
            sql = Regex.Replace(sql, @"\bint(eger)?\s+(PRIMARY KEY\s+)?IDENTITY\s*\(\s*1\s*,\s*1\s*\)", "INTEGER PRIMARY KEY", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\)\s*\n(SELECT|DECLARE|UPDATE)", ");\n$1");
            // TOP (n) -> LIMIT n at the end of that SELECT: before the parenthesis closing its subquery, or at the end
            for (var top = Regex.Match(sql, @"\bTOP \((\d+)\) "); top.Success; top = Regex.Match(sql, @"\bTOP \((\d+)\) "))
            {
                sql = sql.Remove(top.Index, top.Length);
                int end = top.Index, depth = 0;
                for (; end < sql.Length && depth >= 0; end++)
                    depth += sql[end] == '(' ? 1 : sql[end] == ')' ? -1 : 0;
                if (depth < 0) end--;
                sql = sql.Insert(end, " LIMIT " + top.Groups[1].Value + " ");
            }
            return sql;
        }
    }

    public class SqlCeProviderFactory : DbProviderFactory
    {
        public static readonly SqlCeProviderFactory Instance = new SqlCeProviderFactory();

        public override DbConnection CreateConnection() => new SqlCeConnection();
        public override DbCommand CreateCommand() => new SqlCeCommand();
        public override DbParameter CreateParameter() => new SQLiteParameter();
    }

    /// <summary>
    /// EF6 provider for System.Data.SqlServerCe.4.0: EF's SQL Server SQL, run by SqlCeCommand.
    /// </summary>
    public class SqlCeProviderServices : DbProviderServices
    {
        public static readonly SqlCeProviderServices Instance = new SqlCeProviderServices();

        protected override string GetDbProviderManifestToken(DbConnection connection) => "4.0";

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) => SqlProviderServices.Instance.GetProviderManifest("2008");

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            DbCommand sql = SqlProviderServices.Instance.CreateCommandDefinition(providerManifest, commandTree).CreateCommand();
            var ce = new SqlCeCommand { CommandText = sql.CommandText };
            foreach (DbParameter p in sql.Parameters)
                ce.Parameters.AddWithValue(p.ParameterName, p.Value);
            return CreateCommandDefinition(ce);
        }
    }
}
