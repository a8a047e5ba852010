// Stand-in for Microsoft.Practices.EnterpriseLibrary.Data (Enterprise Library Data Access Application Block), which no package registry here serves for .NET Framework.
// Only what HOAutoUpdate2 uses: each call opens a connection from the provider factory it is given, runs the command and closes it.
using System;
using System.Data;
using System.Data.Common;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public abstract class Database
    {
        private readonly string connectionString;
        private readonly DbProviderFactory dbProviderFactory;

        protected Database(string connectionString, DbProviderFactory dbProviderFactory)
        {
            this.connectionString = connectionString;
            this.dbProviderFactory = dbProviderFactory;
        }

        public string ConnectionString
        {
            get { return connectionString; }
        }

        public DbProviderFactory DbProviderFactory
        {
            get { return dbProviderFactory; }
        }

        public DbConnection CreateConnection()
        {
            DbConnection connection = dbProviderFactory.CreateConnection();
            connection.ConnectionString = connectionString;
            return connection;
        }

        /// <summary>
        /// The query is not checked here; the Enterprise Library method throws ArgumentException
        /// for a null or empty query.
        /// </summary>
        public DbCommand GetSqlStringCommand(string query)
        {
            DbCommand command = dbProviderFactory.CreateCommand();
            command.CommandType = CommandType.Text;
            command.CommandText = query;
            return command;
        }

        public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.DbType = dbType;
            parameter.Direction = ParameterDirection.Input;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        public virtual DataSet ExecuteDataSet(DbCommand command)
        {
            using (DbConnection connection = CreateConnection())
            {
                command.Connection = connection;
                connection.Open();
                DataSet dataSet = new DataSet();
                DbDataAdapter adapter = dbProviderFactory.CreateDataAdapter();
                adapter.SelectCommand = command;
                adapter.Fill(dataSet);
                return dataSet;
            }
        }

        public virtual int ExecuteNonQuery(DbCommand command)
        {
            using (DbConnection connection = CreateConnection())
            {
                command.Connection = connection;
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }

        public virtual object ExecuteScalar(CommandType commandType, string commandText)
        {
            using (DbConnection connection = CreateConnection())
            using (DbCommand command = dbProviderFactory.CreateCommand())
            {
                command.CommandType = commandType;
                command.CommandText = commandText;
                command.Connection = connection;
                connection.Open();
                return command.ExecuteScalar();
            }
        }
    }

    public class GenericDatabase : Database
    {
        public GenericDatabase(string connectionString, DbProviderFactory dbProviderFactory)
            : base(connectionString, dbProviderFactory)
        {
        }
    }
}
