// STAND-IN for Microsoft SQL Server, which cannot be had on this machine.
// An ADO.NET provider factory, registered in App.config under the invariant name
// "SqlServerStandIn", that hands every call on to SQLite (Mono.Data.Sqlite over libsqlite3).
// It takes a SQL Server-shaped connection string, "Data Source=<database file>;Initial Catalog=<name>",
// and rewrites the T-SQL that this project sends so SQLite runs it: isnull(a,b), N'...' literals,
// Convert(type, x), getdate() and "int identity(1,1)" columns. Text inside string literals is left alone.
// As SQL Server does, it refuses a command that lacks its connection's pending local transaction.
// Only the members that DbHelper and the data adapters call are here.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public sealed class SqlServerStandInFactory : DbProviderFactory
    {
        public static readonly SqlServerStandInFactory Instance = new SqlServerStandInFactory();

        public override DbConnection CreateConnection() { return new StandInConnection(); }
        public override DbCommand CreateCommand() { return new StandInCommand(); }
        public override DbParameter CreateParameter() { return new SqliteParameter(); }
        public override DbDataAdapter CreateDataAdapter() { return new StandInDataAdapter(); }

        /// <summary>Makes or updates a database file from a T-SQL script: SqlServerStandIn.exe file.db schema.sql</summary>
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: SqlServerStandIn.exe <database file> <script.sql>");
                return 2;
            }
            using (var conn = new StandInConnection { ConnectionString = "Data Source=" + args[0] + ";Initial Catalog=main" })
            using (var cmd = conn.CreateCommand())
            {
                conn.Open();
                cmd.CommandText = File.ReadAllText(args[1]);
                cmd.ExecuteNonQuery();
            }
            return 0;
        }
    }

    public sealed class StandInDataAdapter : DbDataAdapter
    {
    }

    public sealed class StandInConnection : DbConnection
    {
        internal readonly SqliteConnection Inner = new SqliteConnection();
        /// <summary>The local transaction begun and not yet ended; as on SQL Server, every command then has to carry it.</summary>
        internal StandInTransaction Pending;
        private string connectionString = string.Empty;
        private string dataSource = string.Empty;
        private string catalog = string.Empty;

        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                var builder = new DbConnectionStringBuilder { ConnectionString = value ?? string.Empty };
                object file, name;
                dataSource = builder.TryGetValue("Data Source", out file) ? file.ToString() : string.Empty;
                catalog = builder.TryGetValue("Initial Catalog", out name) ? name.ToString() : string.Empty;
                connectionString = value;
                // Only the file named by Data Source picks the data that is opened. Initial
                // Catalog is kept for Database and has no other effect. On SQL Server, Data Source
                // names a server and Initial Catalog picks the database on it.
                Inner.ConnectionString = "Data Source=" + dataSource;
            }
        }

        public override string Database { get { return catalog; } }
        public override string DataSource { get { return dataSource; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }
        public override void Open() { Inner.Open(); }
        public override void Close() { Pending = null; Inner.Close(); }
        /// <summary>
        /// Throws, unlike SqlConnection, which switches the connection to the named database.
        /// </summary>
        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }
        public override DataTable GetSchema() { return Inner.GetSchema(); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // The requested isolation level is ignored, and SQLite's default transaction is begun.
            // SQL Server honours the requested level.
            return Pending = new StandInTransaction(this, Inner.BeginTransaction());
        }

        protected override DbCommand CreateDbCommand()
        {
            return new StandInCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public sealed class StandInTransaction : DbTransaction
    {
        private readonly StandInConnection connection;
        internal readonly SqliteTransaction Inner;

        internal StandInTransaction(StandInConnection connection, SqliteTransaction inner)
        {
            this.connection = connection;
            Inner = inner;
        }

        protected override DbConnection DbConnection { get { return connection; } }
        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }
        public override void Commit() { Inner.Commit(); connection.Pending = null; }
        public override void Rollback() { Inner.Rollback(); connection.Pending = null; }
    }

    public sealed class StandInCommand : DbCommand
    {
        private readonly SqliteCommand inner = new SqliteCommand();
        private StandInConnection connection;
        private StandInTransaction transaction;

        public override string CommandText { get; set; }
        /// <summary>
        /// Defaults to 0 here, where SqlCommand defaults to 30 seconds. Ready passes it on only
        /// when it is above 0, so the SQLite command otherwise keeps its own default.
        /// </summary>
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set
            {
                connection = (StandInConnection)value;
                inner.Connection = connection == null ? null : connection.Inner;
            }
        }

        protected override DbTransaction DbTransaction
        {
            get { return transaction; }
            set
            {
                transaction = (StandInTransaction)value;
                inner.Transaction = transaction == null ? null : transaction.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection { get { return inner.Parameters; } }
        protected override DbParameter CreateDbParameter() { return inner.CreateParameter(); }
        /// <summary>
        /// Does nothing, where SqlCommand.Prepare readies the command on the server.
        /// </summary>
        public override void Prepare() { }
        public override void Cancel() { inner.Cancel(); }

        public override int ExecuteNonQuery() { return Ready().ExecuteNonQuery(); }
        public override object ExecuteScalar() { return Ready().ExecuteScalar(); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return Ready().ExecuteReader(behavior); }

        private SqliteCommand Ready()
        {
            if (CommandType == CommandType.StoredProcedure)
            {
                throw new NotSupportedException("SQL Server stand-in: stored procedures need a real SQL Server.");
            }
            if (connection != null && connection.Pending != null && transaction != connection.Pending)
            {
                throw new InvalidOperationException("SQL Server stand-in: the command has to carry the connection's pending local transaction.");
            }
            inner.CommandText = TSql.Translate(CommandText);
            if (CommandTimeout > 0) inner.CommandTimeout = CommandTimeout;
            return inner;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) inner.Dispose();
            base.Dispose(disposing);
        }
    }

    /// <summary>Rewrites the T-SQL forms this project sends into SQLite's, outside string literals.</summary>
    public static class TSql
    {
        private const char Mark = '\u0001';
        private static readonly Regex IsNull = new Regex(@"\bisnull\s*\(", RegexOptions.IgnoreCase);
        private static readonly Regex GetDate = new Regex(@"\bgetdate\s*\(\s*\)", RegexOptions.IgnoreCase);
        private static readonly Regex Identity = new Regex(@"\bint\s+identity\s*\(\s*\d+\s*,\s*\d+\s*\)(\s+not\s+null)?(\s+primary\s+key)?", RegexOptions.IgnoreCase);
        private static readonly Regex Convert = new Regex(@"\bconvert\s*\(", RegexOptions.IgnoreCase);
        private static readonly Regex Literal = new Regex(Mark + @"(\d+)" + Mark);

        public static string Translate(string sql)
        {
            if (string.IsNullOrEmpty(sql)) return sql;
            var literals = new List<string>();
            string code = MaskLiterals(sql, literals);
            code = IsNull.Replace(code, "ifnull(");
            // SQLite gives this as text to the whole second, such as "2020-01-02 03:04:05". SQL
            // Server's getdate() gives a datetime value that carries fractions of a second.
            code = GetDate.Replace(code, "datetime('now','localtime')");
            // The seed and increment are dropped. For example, "int identity(100,5)" becomes a
            // plain autoincrement key that starts at 1 and steps by 1, unlike SQL Server, which
            // starts at 100 and steps by 5.
            code = Identity.Replace(code, "integer primary key autoincrement");
            code = ConvertToCast(code);
            return Literal.Replace(code, m => literals[int.Parse(m.Groups[1].Value)]);
        }

        private static string MaskLiterals(string sql, List<string> literals)
        {
            var code = new StringBuilder();
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                bool unicodePrefix = (c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\''
                    && (i == 0 || !(char.IsLetterOrDigit(sql[i - 1]) || sql[i - 1] == '_'));
                if (unicodePrefix) continue;
                if (c != '\'')
                {
                    code.Append(c);
                    continue;
                }
                int end = i + 1;
                while (end < sql.Length)
                {
                    if (sql[end] == '\'' && end + 1 < sql.Length && sql[end + 1] == '\'') end += 2;
                    else if (sql[end] == '\'') break;
                    else end++;
                }
                literals.Add(sql.Substring(i, Math.Min(end, sql.Length - 1) - i + 1));
                code.Append(Mark).Append(literals.Count - 1).Append(Mark);
                i = end;
            }
            return code.ToString();
        }

        /// <summary>Convert(type, expr) becomes cast(expr as type).</summary>
        private static string ConvertToCast(string code)
        {
            Match m;
            while ((m = Convert.Match(code)).Success)
            {
                int start = m.Index + m.Length, depth = 0, comma = -1, close = -1;
                for (int i = start; i < code.Length && close < 0; i++)
                {
                    if (code[i] == '(') depth++;
                    else if (code[i] == ')' && depth == 0) close = i;
                    else if (code[i] == ')') depth--;
                    else if (code[i] == ',' && depth == 0 && comma < 0) comma = i;
                }
                if (comma < 0 || close < 0) break;
                string type = code.Substring(start, comma - start).Trim();
                string expr = code.Substring(comma + 1, close - comma - 1).Trim();
                code = code.Substring(0, m.Index) + "cast(" + expr + " as " + type + ")" + code.Substring(close + 1);
            }
            return code;
        }
    }
}
