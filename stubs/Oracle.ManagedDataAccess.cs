// Stand-in for Oracle.ManagedDataAccess.Client (ODP.NET), which no package registry here serves: it hands every call to PostgreSQL through Npgsql.
// An Oracle connection string names the server by a TNS descriptor, e.g.
//   Data Source=(DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=localhost)(PORT=5432))(CONNECT_DATA=(SERVICE_NAME=tordarix)));User Id=tordarix;Password=tordarix;
// HOST, PORT and SERVICE_NAME become PostgreSQL's host, port and database, User Id and Password the role;
// the Oracle-only keys (Statement Cache Size, Self Tuning, DBA Privilege, ...) are accepted and ignored.
// Bind variables (:name) pass as they are: Npgsql takes :name placeholders too.
using System;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Npgsql;

namespace Oracle.ManagedDataAccess.Client
{
    public sealed class OracleConnection : DbConnection
    {
        private readonly NpgsqlConnection inner = new NpgsqlConnection();
        private string connectionString = "";

        public OracleConnection()
        {
        }

        public OracleConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal NpgsqlConnection Inner
        {
            get { return inner; }
        }

        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                connectionString = value ?? "";
                inner.ConnectionString = ToNpgsqlConnectionString(connectionString);
            }
        }

        public override string Database
        {
            get { return inner.Database; }
        }

        public override string DataSource
        {
            get { return new OracleConnectionStringBuilder(connectionString).DataSource; }
        }

        public override string ServerVersion
        {
            get { return inner.ServerVersion; }
        }

        public override ConnectionState State
        {
            get { return inner.State; }
        }

        protected override DbProviderFactory DbProviderFactory
        {
            get { return OracleClientFactory.Instance; }
        }

        public override void ChangeDatabase(string databaseName)
        {
            inner.ChangeDatabase(databaseName);
        }

        public override void Open()
        {
            inner.Open();
        }

        public override void Close()
        {
            inner.Close();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // Returns an NpgsqlTransaction where ODP.NET returns an OracleTransaction.
            return inner.BeginTransaction(isolationLevel);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new OracleCommand("", this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }

        // Oracle folds unquoted user and service names to upper case, PostgreSQL to lower case.
        private static string Unquote(string name)
        {
            if (name.Length > 1 && name.StartsWith("\"") && name.EndsWith("\""))
                return name.Substring(1, name.Length - 2);
            return name.ToLowerInvariant();
        }

        internal static string ToNpgsqlConnectionString(string oracleConnectionString)
        {
            OracleConnectionStringBuilder oracle = new OracleConnectionStringBuilder(oracleConnectionString);
            NpgsqlConnectionStringBuilder npgsql = new NpgsqlConnectionStringBuilder();
            string dataSource = oracle.DataSource.Trim();
            string host = "localhost";
            string port = "";
            string service = "";
            if (dataSource.StartsWith("("))
            {
                // Only the first HOST and PORT in the descriptor are used, so the other addresses
                // of an address list are never tried, whereas Oracle's client can fail over to
                // them.
                Match m = Regex.Match(dataSource, @"\(\s*HOST\s*=\s*([^)\s]+)\s*\)", RegexOptions.IgnoreCase);
                if (m.Success)
                    host = m.Groups[1].Value;
                m = Regex.Match(dataSource, @"\(\s*PORT\s*=\s*(\d+)\s*\)", RegexOptions.IgnoreCase);
                if (m.Success)
                    port = m.Groups[1].Value;
                m = Regex.Match(dataSource, @"\(\s*(?:SERVICE_NAME|SID)\s*=\s*([^)\s]+)\s*\)", RegexOptions.IgnoreCase);
                if (m.Success)
                    service = m.Groups[1].Value;
            }
            else if (dataSource.Length > 0)
            {
                // EZConnect: [//]host[:port][/service]
                Match m = Regex.Match(dataSource, @"^(?://)?([^:/]+)(?::(\d+))?(?:/(.+))?$");
                if (m.Success)
                {
                    host = m.Groups[1].Value;
                    port = m.Groups[2].Value;
                    service = m.Groups[3].Value;
                }
            }
            npgsql.Host = host;
            // An EZConnect name without a port leaves Npgsql's default of 5432, where Oracle
            // assumes 1521; e.g. 'db01/orcl' connects to db01:5432, database orcl.
            if (port.Length > 0)
                npgsql.Port = int.Parse(port);
            if (service.Length > 0)
                npgsql.Database = Unquote(service);
            if (oracle.UserID.Length > 0)
                npgsql.Username = Unquote(oracle.UserID);
            if (oracle.Password.Length > 0)
                npgsql.Password = oracle.Password;
            if (oracle.ContainsKey("Pooling"))
                npgsql.Pooling = oracle.Pooling;

            // ODP.NET reports the program's file name as the session's MODULE; under Mono the process is mono itself.
            Assembly entry = Assembly.GetEntryAssembly();
            npgsql.ApplicationName = entry != null ? Path.GetFileName(entry.Location) : Process.GetCurrentProcess().ProcessName;
            return npgsql.ConnectionString;
        }
    }

    public sealed class OracleCommand : DbCommand
    {
        private readonly NpgsqlCommand inner = new NpgsqlCommand();
        private OracleConnection connection;

        public OracleCommand()
        {
        }

        public OracleCommand(string commandText, OracleConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public override string CommandText { get; set; }

        public override int CommandTimeout
        {
            get { return inner.CommandTimeout; }
            set { inner.CommandTimeout = value; }
        }

        public override CommandType CommandType { get; set; } = CommandType.Text;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource
        {
            get { return inner.UpdatedRowSource; }
            set { inner.UpdatedRowSource = value; }
        }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            set
            {
                connection = (OracleConnection)value;
                inner.Connection = connection == null ? null : connection.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return inner.Parameters; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return inner.Transaction; }
            set { inner.Transaction = (NpgsqlTransaction)value; }
        }

        public override void Cancel()
        {
            inner.Cancel();
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            // Gives an NpgsqlParameter where ODP.NET gives an OracleParameter, so Oracle-specific
            // settings such as OracleDbType are not available.
            return new NpgsqlParameter();
        }

        // A stored procedure is run as CALL name(:p1, :p2, ...), as ODP.NET runs it in an anonymous block.
        private NpgsqlCommand Ready()
        {
            inner.CommandType = CommandType.Text;
            inner.CommandText = CommandText;
            if (CommandType == CommandType.StoredProcedure)
            {
                string arguments = "";
                foreach (NpgsqlParameter p in inner.Parameters)
                    arguments += (arguments.Length > 0 ? ", :" : ":") + p.ParameterName.TrimStart(':');
                // PostgreSQL's CALL accepts only procedures, so a stored function that ODP.NET
                // could call fails here. Every parameter, whatever its Direction, is listed in
                // collection order, e.g. procedure SET_V with parameters a and :b becomes CALL
                // SET_V(:a, :b).
                inner.CommandText = "CALL " + CommandText + "(" + arguments + ")";
            }
            return inner;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return Ready().ExecuteReader(behavior);
        }

        public override int ExecuteNonQuery()
        {
            return Ready().ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            return Ready().ExecuteScalar();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public sealed class OracleDataAdapter : DbDataAdapter
    {
        public OracleDataAdapter()
        {
        }

        public OracleDataAdapter(OracleCommand selectCommand)
        {
            SelectCommand = selectCommand;
        }

        // Oracle answers unquoted column names in upper case, PostgreSQL in lower case.
        public override int Fill(DataSet dataSet)
        {
            // All column names are upper-cased, even aliases quoted in lower case, which ODP.NET
            // would return unchanged. The Fill overloads taking a DataTable are not overridden, so
            // they keep PostgreSQL's lower-case names.
            int rows = base.Fill(dataSet);
            foreach (DataTable table in dataSet.Tables)
            {
                foreach (DataColumn column in table.Columns)
                    column.ColumnName = column.ColumnName.ToUpperInvariant();
            }
            return rows;
        }
    }

    public sealed class OracleConnectionStringBuilder : DbConnectionStringBuilder
    {
        public OracleConnectionStringBuilder()
        {
        }

        public OracleConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString;
        }

        private string Get(string key)
        {
            object value;
            return TryGetValue(key, out value) ? Convert.ToString(value) : "";
        }

        private bool GetBool(string key, bool defaultValue)
        {
            string value = Get(key);
            return value.Length == 0 ? defaultValue : Convert.ToBoolean(value);
        }

        public string DataSource
        {
            get { return Get("Data Source"); }
            set { this["Data Source"] = value; }
        }

        public string UserID
        {
            get { return Get("User Id"); }
            set { this["User Id"] = value; }
        }

        public string Password
        {
            get { return Get("Password"); }
            set { this["Password"] = value; }
        }

        public string DBAPrivilege
        {
            get { return Get("DBA Privilege"); }
            set { this["DBA Privilege"] = value; }
        }

        public int StatementCacheSize
        {
            get { string value = Get("Statement Cache Size"); return value.Length == 0 ? 0 : int.Parse(value); }
            set { this["Statement Cache Size"] = value; }
        }

        public bool SelfTuning
        {
            get { return GetBool("Self Tuning", true); }
            set { this["Self Tuning"] = value; }
        }

        public bool MetadataPooling
        {
            get { return GetBool("Metadata Pooling", true); }
            set { this["Metadata Pooling"] = value; }
        }

        public bool Pooling
        {
            get { return GetBool("Pooling", true); }
            set { this["Pooling"] = value; }
        }

        public bool StatementCachePurge
        {
            get { return GetBool("Statement Cache Purge", false); }
            set { this["Statement Cache Purge"] = value; }
        }
    }

    public sealed class OracleClientFactory : DbProviderFactory
    {
        public static readonly OracleClientFactory Instance = new OracleClientFactory();

        public override DbConnection CreateConnection()
        {
            return new OracleConnection();
        }

        public override DbCommand CreateCommand()
        {
            return new OracleCommand();
        }

        public override DbParameter CreateParameter()
        {
            return new NpgsqlParameter();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new OracleDataAdapter();
        }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new OracleConnectionStringBuilder();
        }
    }
}
