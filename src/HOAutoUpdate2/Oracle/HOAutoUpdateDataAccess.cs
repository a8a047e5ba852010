/*
 * Data access for an update tool that works against two Oracle databases. The production database
 * is reached through an Enterprise Library Database built in the constructor. The OLAP write
 * schema (user MISRETAIL) is reached through connection strings assembled from
 * GATEWAY.MIS_CONNECTION_CONFIG, with its password decoded by Decrypt. The public _Local methods
 * read and update patch, version and lock state in production through LoggedGetDataSet_Local and
 * the two RunLoggedExecuteNonQuery_Local overloads, which add the command timeout and logging.
 * SyncOLAPSchemaFromProduction compares MIS_VERSION in both databases and, when they differ,
 * copies new tables, columns, indexes, code, views, synonyms and grants into the OLAP schema in a
 * fixed sequence, writing the new version near the end. The OLAP helpers need
 * writeDBConnectionMISSchema, set by the constructor or the sync, while the SYS helper needs
 * writeDBConnectionSYSchema, which only the sync sets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Linq;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Oracle.ManagedDataAccess.Client;
using OracleCommand = Oracle.ManagedDataAccess.Client.OracleCommand;
using OracleConnection = Oracle.ManagedDataAccess.Client.OracleConnection;
using System.ServiceProcess;

namespace HOAutoUpdate2.Oracle
{
    /// <summary>
    /// Each instance resolves its connection strings once in the constructor, and every call to
    /// SyncOLAPSchemaFromProduction overwrites the OLAP connection fields and flags again.
    /// </summary>
    public class HOAutoUpdateDataAccess
    {
        /// <summary>
        /// Key used in Exception.Data; SyncOLAPSchemaFromProduction stores "OLAP_VERSION_SAME"
        /// under it when both databases already report the same MIS_VERSION.
        /// </summary>
        public const string FAILREASON = "FAILREASON";
        public const string WRITEDBMISVERSION = "WRITEDBMISVERSION";
        public const string PRODUCTIONMISVERSION = "PRODUCTIONMISVERSION";

        /// <summary>
        /// Production database wrapper created once in the constructor with pooling and statement
        /// caching turned off; every _Local method and GetDataSet runs through it.
        /// </summary>
        private Database POSDB = null;
        /// <summary>
        /// Timeout in seconds applied by the logged helpers and the OLAP non-query helpers;
        /// GetDataSet and GetDataSetOLAP do not set it, so those calls keep the provider default.
        /// </summary>
        private int _commandTimeout;
        /// <summary>
        /// Together with _isServerMachine this caches the answer of IsServerMachine, so the service
        /// list is scanned at most once per instance.
        /// </summary>
        private bool _serverMachineResolutionDone;
        private bool _isServerMachine;

        private string readDBConnection;

        /// <summary>
        /// Connection string for MISRETAIL on the OLAP write database; every OLAP helper throws
        /// "connection string not ready" while it is null or empty.
        /// </summary>
        private string writeDBConnectionMISSchema;
        private string writeDBConnectionMISPassword;
        /// <summary>
        /// Base connection string of the write database; the separate-database case takes it from
        /// WriteDBDataSource, and the sync's same-as-production case takes it from SysConn.
        /// </summary>
        private string writeDBConnectionSYSTEMSchema;
        /// <summary>
        /// SYSDBA connection string for user SYS, built only by SyncOLAPSchemaFromProduction and
        /// used only to run SYS grants.
        /// </summary>
        private string writeDBConnectionSYSchema;
        private string productionDBConnection;

        /// <summary>
        /// Set to true or false by the connection test in SyncOLAPSchemaFromProduction; the sync
        /// throws right after setting it to false.
        /// </summary>
        private bool isWriteDBMISSchemaAvailable = false;
        private bool isMISConfigured;
        /// <summary>
        /// SysConn connection string read once in the constructor, used by the sync as the base for
        /// the SYSDBA connection when production is also the write database.
        /// </summary>
        private string conSystemStr;
        public HOAutoUpdateDataAccess()
        {
           
            // An empty setting gives 300 seconds; a non-numeric value makes Convert.ToInt32 throw
            // FormatException, so the constructor fails.
            String sCommandTimeout = AppContext.AppSettings.Settings["CommandTimeout"].Value;
            if (!String.IsNullOrEmpty(sCommandTimeout))
                _commandTimeout = Convert.ToInt32(sCommandTimeout);
            else
                _commandTimeout = 300;
            // The Logger indentation is static and shared; each logged helper raises it and lowers
            // it in finally, so resetting it here starts this instance's log at the left margin.
            Logger.IndentLevel = 0;
            string POSDBString = AppContext.CurrentConfiguration.ConnectionStrings.ConnectionStrings["POSLiteSQL"].ConnectionString;
            conSystemStr = AppContext.CurrentConfiguration.ConnectionStrings.ConnectionStrings["SysConn"].ConnectionString;

            //Creating connection using Oracle provider
            OracleConnectionStringBuilder builder = new OracleConnectionStringBuilder(POSDBString);
            // These five settings turn off statement caching, self tuning, metadata pooling and
            // connection pooling; with Pooling false each open creates a new physical session, and
            // closing it ends that session.
            builder.StatementCacheSize = 0;
            builder.SelfTuning = false;
            builder.MetadataPooling = false;
            builder.Pooling = false;
            builder.StatementCachePurge = true;

            // This connection is never opened; it only lets DbProviderFactories.GetFactory pick
            // the managed Oracle provider factory that GenericDatabase needs.
            OracleConnection DebugCon = new OracleConnection(builder.ConnectionString);
            System.Data.Common.DbProviderFactory factory = System.Data.Common.DbProviderFactories.GetFactory(DebugCon);

            // Create your database using this db factory
            Database db = new GenericDatabase(builder.ConnectionString, factory);

            POSDB = db;
            string error = "";
            // The result and error text are discarded. When the MIS table or configuration is
            // missing, the OLAP fields stay empty and any later OLAP helper call throws, while the
            // production methods keep working.
            ResolveMISConnection(out error);
        }

        /// <summary>
        /// Reads every column of every Gateway.Packdef row through the logged reader, which logs
        /// the query only on failure and then rethrows.
        /// </summary>
        public System.Data.DataSet GetPackdefDetails()
        {
            return LoggedGetDataSet_Local("Select * From Gateway.Packdef");
        }
       
        public void updateDateTimeDetail(DateTime dateTime)

        {
            // There is no WHERE clause, so every Packdef row gets the threshold date. The ":"
            // prefix is the Oracle bind marker, and AddInParameter takes the name without it.
            string sql = "update gateway.packdef g set CHK_UPD_THRESHOLD_DATE = :thresholddate";
            DbCommand command = POSDB.GetSqlStringCommand(sql);
            POSDB.AddInParameter(command, "thresholddate", DbType.DateTime, dateTime);
            RunLoggedExecuteNonQuery_Local(command);
        }

        /// <summary>
        /// Plain reader with no logging and no _commandTimeout, so exceptions reach the caller
        /// unlogged. ResolveMISConnection, the GetLicenseDetails check and most production-side
        /// reads of the sync use it.
        /// </summary>
        public DataSet GetDataSet(string query)
        {
            DbCommand cmd = POSDB.GetSqlStringCommand(query);

            // Forces plain text execution, so the argument must be a complete SQL statement, not a
            // procedure name.
            cmd.CommandType = CommandType.Text;
            return POSDB.ExecuteDataSet(cmd);
        }
    
        public DataSet GetUninstalledCustomPatchData_Local(int patchId)
        {
            // patchId is an int, so the concatenation only ever inserts digits into the query.
            DataSet ds = LoggedGetDataSet_Local("Select * From v_CustomPatchData Where Patchid =" + patchId);
            return ds;
        }       

        public int GetTerminalCount_Local()
        {
            // Fetches every row of the view just to count them; the result is the row count of the
            // first returned table.
            DataSet ds = LoggedGetDataSet_Local("Select * From v_terminal");
            return ds.Tables[0].Rows.Count;           
        }

        public DataSet GetUninstalledCustomPatches_Local()
        {
            // Adds a constant Selected of 0 before the view columns and an empty UpdateStatus
            // after them, and keeps only rows with STATUS 20 whose CustomDataGatherer is not 1.
            DataSet ds = LoggedGetDataSet_Local("Select 0 as Selected, v.*, '' as UpdateStatus From v_CustomPatchCirculation v Where STATUS = 20 and CustomDataGatherer != 1");
            return ds;
        }

        public void UpdatePatchCirculationStatus_Local(DateTime executedOn, int status, int patchId)
        {
            // Values are inlined rather than bound. status and patchId are ints, and
            // CreateSQLDateString with the time part produces a TO_TIMESTAMP literal; for example,
            // five past two in the afternoon with nine seconds is written as "14:05:09" and read
            // back with HH24:MI:SS.
            string sql = "UPDATE CustomPatchCirculation SET Status = " + status + " , executedOn = " + CreateSQLDateString(executedOn, true) + " where  Patchid = " + patchId;
            RunLoggedExecuteNonQuery_Local(sql);
        }

        public void UpdateParentVersion_Local(string version, string parentCP)
        {
            // Updates every StoreParent row. A null argument is bound as DBNull.Value, so the
            // column is set to SQL NULL rather than the parameter being left without a value.
            string query = "UPDATE StoreParent SET Version = :version, CP = :cp";
            DbCommand command = POSDB.GetSqlStringCommand(query);
            POSDB.AddInParameter(command, "version", DbType.String, (object)version ?? DBNull.Value);
            POSDB.AddInParameter(command, "cp", DbType.String, (object)parentCP ?? DBNull.Value);
            RunLoggedExecuteNonQuery_Local(command);
        }

        public void UpdateHODataVersion_Local(string version, string localCP, string webCP)
        {
            // Sets the version, both CP values and VersionUpdated = 1 on every Packdef row in one
            // statement, so the four columns never disagree after a successful call.
            string query = "UPDATE Gateway.Packdef SET DB_Version = :version, CP = :cp, VersionUpdated = 1, WebCP = :webcp";
            DbCommand command = POSDB.GetSqlStringCommand(query);
            POSDB.AddInParameter(command, "version", DbType.String, (object)version ?? DBNull.Value);
            POSDB.AddInParameter(command, "cp", DbType.String, (object)localCP ?? DBNull.Value);
            POSDB.AddInParameter(command, "webcp", DbType.String, (object)webCP ?? DBNull.Value);

            RunLoggedExecuteNonQuery_Local(command);
        }

        public void UpdateSWVersion_Local(string swVersion)
        {
            // Same null-to-DBNull binding as the other version updates, again on every Packdef
            // row.
            string query = "UPDATE Gateway.Packdef SET SW_Version = :swversion";
            DbCommand command = POSDB.GetSqlStringCommand(query);
            POSDB.AddInParameter(command, "swversion", DbType.String, (object)swVersion ?? DBNull.Value);
            RunLoggedExecuteNonQuery_Local(command);
        }

        public void UpdateWebCP_Local(string webCP)
        {
            string query = "UPDATE Gateway.Packdef SET WebCP = :webcp";
            DbCommand command = POSDB.GetSqlStringCommand(query);
            POSDB.AddInParameter(command, "webcp", DbType.String, (object)webCP ?? DBNull.Value);
            RunLoggedExecuteNonQuery_Local(command);
        }

        public DataSet GetLicenseDetails()
        {
            
            DataSet dsTableExist = new DataSet();
            // ALL_TABLES lists tables the connected user can see, and the name is compared in
            // upper case, the form in which Oracle stores unquoted names.
            dsTableExist = GetDataSet("SELECT * FROM ALL_TABLES WHERE TABLE_NAME = 'LICSSETTING'");
            // When the table is absent, the empty result of the check query itself is returned.
            // Callers then get a first table with the ALL_TABLES columns and zero rows, so they
            // must test the row count rather than the columns.
            if (dsTableExist.Tables.Count > 0 && dsTableExist.Tables[0].Rows.Count > 0)

                return GetDataSet("SELECT * FROM licssetting");
            else
                return dsTableExist;
              
        }

        public void Execute_Local(string query)
        {
           // Runs the text as a plain statement, not as a stored procedure, with logging and the
           // configured timeout.
           RunLoggedExecuteNonQuery_Local(query);           
        }

        #region Common


        public string GetCurrentDBConnectionString()
        {
            return POSDB.ConnectionString;
        }

        public string GetCurrentSystemConnectionString()
        {
            // Reads the configuration on every call instead of returning conSystemStr cached by
            // the constructor.
            return AppContext.CurrentConfiguration.ConnectionStrings.ConnectionStrings["SysConn"].ConnectionString;
        }
        public void UpdatePatchHistoryStatus(string version, int status)
        {
            // A null version is bound as NULL, and "= NULL" matches no row in SQL, so nothing is
            // updated in that case.
            string sql = "Update GATEWAY.Patch_History SET Status = :status where Patch_Version = :version";
            DbCommand command = POSDB.GetSqlStringCommand(sql);
            POSDB.AddInParameter(command, "status", DbType.Int32, status);
            POSDB.AddInParameter(command, "version", DbType.String, (object)version ?? DBNull.Value);
            RunLoggedExecuteNonQuery_Local(command);
        }
        #endregion

        #region Local
            /// <summary>
            /// Logs the query text only when it fails, then rethrows with throw, which keeps the
            /// original stack trace.
            /// </summary>
            private DataSet LoggedGetDataSet_Local(string query)
            {
                try
                {
                    DbCommand cmd = POSDB.GetSqlStringCommand(query);
                    // The configured timeout overrides the provider default for this read only;
                    // GetDataSet does not set it.
                    cmd.CommandTimeout = _commandTimeout;
                    return POSDB.ExecuteDataSet(cmd);
                }
                catch (Exception e)
                {
                    Logger.LogToFile(query);                    
                    Logger.LogError(e);
                    throw;
                }
            }

            /// <summary>
            /// Logs the SQL before running it and again on failure. The indent raised in try is
            /// lowered in finally whether or not the statement succeeds. With asStoredProc true,
            /// sqlText must be the bare procedure name.
            /// </summary>
            private void RunLoggedExecuteNonQuery_Local(string sqlText, bool asStoredProc = false)
            {
                try
                {
                    Logger.IndentLevel ++;
                    Logger.LogToFile(sqlText);
                    DbCommand command = POSDB.GetSqlStringCommand(sqlText);

                    if (asStoredProc)
                        command.CommandType = CommandType.StoredProcedure;
                    else
                        command.CommandType = CommandType.Text;

                    // Both branches share the same timeout; the command gets its connection from
                    // POSDB.ExecuteNonQuery.
                    command.CommandTimeout = _commandTimeout;
                    POSDB.ExecuteNonQuery(command);
                }
                catch (Exception e)
                {
                    Logger.LogToFile(sqlText);                    
                    Logger.LogError(e);
                    throw;
                }
                finally
                {
                    Logger.IndentLevel --;
                }
            }
            /// <summary>
            /// Commands already bound to a connection, and possibly a transaction, run on it
            /// directly; unbound ones go through POSDB, which supplies its own connection. The text
            /// is logged before running, and on failure every parameter's name, type and value is
            /// logged before rethrowing.
            /// </summary>
            private void RunLoggedExecuteNonQuery_Local(DbCommand command)
            {
                try
                {
                    Logger.IndentLevel++;
                    Logger.LogToFile(String.Format("Running command: {0}", command.CommandText));
                    command.CommandTimeout = _commandTimeout;
                    if (command.Connection != null)
                        command.ExecuteNonQuery();
                    else
                        POSDB.ExecuteNonQuery(command);
                }
                catch (Exception e)
                {
                    // Parameter values are written to the log as they are, so bound values appear
                    // in plain text there.
                    string parameterCollectionDesc = "Parameter collection state: " + Environment.NewLine;
                    foreach (DbParameter param in command.Parameters)
                    {
                        parameterCollectionDesc += "Name: " + param.ParameterName + " Type: " + param.DbType + " Value: " + param.Value + Environment.NewLine;
                    }
                    Logger.LogToFile(parameterCollectionDesc);
                    Logger.LogError(e);
                    throw;
                }
                finally
                {
                    Logger.IndentLevel--;
                }
            }    
        #endregion

        #region OLAP     
        private void RunLoggedExecuteNonQuery_OLAP(string sqlText, bool asStoredProc = false)
        {
            try
            {
                Logger.IndentLevel++;
                Logger.LogToFile(sqlText);
                
                if (string.IsNullOrEmpty(writeDBConnectionMISSchema))
                    throw new Exception(String.Format("OLAP database connection string not ready."));
                using OracleConnection writeConnection = new OracleConnection(writeDBConnectionMISSchema);
                // The using declaration disposes the connection when the try block ends, also when
                // ExecuteNonQuery throws, so each call uses one short-lived session.
                writeConnection.Open();

                // The command is tied to this connection only; there is no transaction, so each
                // DDL statement in the sync commits on its own.
                DbCommand oracleCommand = new OracleCommand(sqlText, writeConnection);
                if (asStoredProc)
                    oracleCommand.CommandType = CommandType.StoredProcedure;
                else
                    oracleCommand.CommandType = CommandType.Text;

                // The timeout applies to this single statement; long DDL on large tables must
                // finish within _commandTimeout seconds.
                oracleCommand.CommandTimeout = _commandTimeout;
                oracleCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Logger.LogToFile(sqlText);                
                Logger.LogError(e);
                throw;
            }
            finally
            {
                Logger.IndentLevel--;
            }
        }

        /// <summary>
        /// Same flow as RunLoggedExecuteNonQuery_OLAP but over the SYSDBA connection string; it
        /// throws "not ready" until SyncOLAPSchemaFromProduction has built that string.
        /// </summary>
        private void RunLoggedExecuteNonQuery_OLAP_SYS(string sqlText, bool asStoredProc = false)
        {
            try
            {
                Logger.IndentLevel++;
                Logger.LogToFile(sqlText);

                if (string.IsNullOrEmpty(writeDBConnectionSYSchema))
                    throw new Exception(String.Format("OLAP database connection string not ready."));

                Logger.LogSeparator();
                // The builder copy is only for logging: the password is replaced by asterisks when
                // present, and the real string is still used for the connection below.
                OracleConnectionStringBuilder logBuilder = new OracleConnectionStringBuilder(writeDBConnectionSYSchema);
                if (!string.IsNullOrEmpty(logBuilder.Password))
                    logBuilder.Password = "*****";
                Logger.LogToFile("SYS connection string: " + logBuilder.ConnectionString);
                Logger.LogSeparator();

                using OracleConnection writeConnection = new OracleConnection(writeDBConnectionSYSchema);
                writeConnection.Open();

                DbCommand oracleCommand = new OracleCommand(sqlText, writeConnection);
                if (asStoredProc)
                    oracleCommand.CommandType = CommandType.StoredProcedure;
                else
                    oracleCommand.CommandType = CommandType.Text;

                oracleCommand.CommandTimeout = _commandTimeout;
                oracleCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Logger.LogToFile(sqlText);          
                Logger.LogError(e);
                throw;
            }
            finally
            {
                Logger.IndentLevel--;
            }
        }

        /// <summary>
        /// Unlike the logged variant, it writes no SQL text and leaves the indent unchanged; only
        /// the exception is logged. The sync uses it for the DB link statement and for recreating
        /// PL/SQL source.
        /// </summary>
        private void RunExecuteNonQuery_OLAP(string sqlText)
        {
            try
            {

                if (string.IsNullOrEmpty(writeDBConnectionMISSchema))
                    throw new Exception(String.Format("OLAP database connection string not ready."));
                using OracleConnection writeConnection = new OracleConnection(writeDBConnectionMISSchema);
                writeConnection.Open();

                DbCommand oracleCommand = new OracleCommand(sqlText, writeConnection);
                oracleCommand.CommandTimeout = _commandTimeout;
                oracleCommand.ExecuteNonQuery();
            }
            catch (Exception e)
            {
                Logger.LogError(e);
                throw;
            }
        }

        /// <summary>
        /// Throws before any work when the MIS string is missing. The adapter opens the closed
        /// connection for Fill and closes it again afterwards, and no command timeout is set.
        /// </summary>
        private DataSet GetDataSetOLAP(string sqlQuery)
        {
            if (string.IsNullOrEmpty(writeDBConnectionMISSchema))
                throw new Exception(String.Format("OLAP database connection string not ready."));
            DataSet ds = new DataSet();
            // Every call creates its own connection from the current MIS string, so changes to
            // writeDBConnectionMISSchema take effect on the next call.
            OracleCommand cmd = new OracleCommand(sqlQuery, new OracleConnection(writeDBConnectionMISSchema));
            OracleDataAdapter da = new OracleDataAdapter(cmd);
            da.Fill(ds);
            return ds;
        }
        #endregion

        /// <summary>
        /// The first call enumerates all installed Windows services and compares names exactly and
        /// case-sensitively against one fixed name; the result is cached in the two fields, so
        /// later calls return immediately.
        /// </summary>
        private bool IsServerMachine()
        {
            if (!_serverMachineResolutionDone)
            {
                bool isServer = false;
                string serviceName = @"TORDARIXScheduler";

                ServiceController[] scServices;
                scServices = ServiceController.GetServices();
                foreach (ServiceController scTemp in scServices)
                {
                    // The loop does not stop at a match; it only sets the flag, so all services
                    // are always checked.
                    if (scTemp.ServiceName == serviceName)
                        isServer = true;
                }
                _isServerMachine = isServer;
                _serverMachineResolutionDone = true;
            }
            return _isServerMachine;
        }

        /// <summary>
        /// Builds an Oracle literal rather than a bind parameter. Invariant culture keeps the
        /// digits and separators fixed whatever the thread culture. With the time part, the value
        /// takes the form TO_TIMESTAMP('yyyy-MM-dd HH:mm:ss', 'YYYY-MM-DD HH24:MI:SS'); without it,
        /// TO_DATE with eight digits, and the time is dropped.
        /// </summary>
        private string CreateSQLDateString(DateTime dateToConvert, bool considerTimePart)
        {
            if (considerTimePart)
                return "TO_TIMESTAMP('" + dateToConvert.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "', 'YYYY-MM-DD HH24:MI:SS')";
            else
                return "TO_DATE('" + dateToConvert.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture) + "', 'YYYYMMDD')";
        }
        public void ResetDBPatchRunStatus_Local()
        {
            string sql;
            // COUNT(1) always returns one row, so ExecuteScalar yields a number here even for an
            // empty table.
            int retVal = Convert.ToInt32(POSDB.ExecuteScalar(CommandType.Text,
                                "SELECT COUNT(1) FROM DBUpdateStatus"));
            if (retVal == 0)
            {
                // The VALUES list holds one value, so this insert requires DBUpdateStatus to have
                // exactly one column.
                RunLoggedExecuteNonQuery_Local("Insert Into DBUpdateStatus Values (0)");
            }
            else
            {
                // Resets every existing row, so a table holding several rows ends with all of them
                // at 0.
                sql = "UPDATE DBUpdateStatus SET UpdStatus = 0";

                RunLoggedExecuteNonQuery_Local(sql);
            }
        }

        public int GetDBPatchRunStatus_Local()
        {            
            string sqlString = "Select UpdStatus from DBUpdateStatus";
            DataSet dsStatus = LoggedGetDataSet_Local(sqlString);
            // A missing row reads as 0, the same as a reset status, so callers cannot tell the two
            // apart.
            if (dsStatus.Tables[0].Rows.Count > 0)
                return Convert.ToInt32(dsStatus.Tables[0].Rows[0]["UpdStatus"]);
            else
                return 0;
        }

        public string GetSWSerialNo()
        {
            DataSet dsPackdef = GetDataSet("select * from Gateway.Packdef");
            // Convert.ToString turns a DBNull serial into an empty string, so both a missing
            // Packdef row and a null serial give "".
            return (dsPackdef.Tables[0].Rows.Count == 0 ? "" : Convert.ToString(dsPackdef.Tables[0].Rows[0]["SW_Serial"]));
        }

        public void LockUnlockTORDARIX(bool lockSchema)
        {
            string sql = "";
            // Locking writes Y plus the application name and a reason on every Packdef row;
            // unlocking writes N and empty strings.
            if (lockSchema)
                sql = "UPDATE GATEWAY.PACKDEF SET LOCKED = 'Y', APPLICATION = 'AutoUpdate', REASON = 'TORDARIX version update is in progress'";
            else
                sql = "UPDATE GATEWAY.PACKDEF SET LOCKED = 'N', APPLICATION = '', REASON = ''";

            RunLoggedExecuteNonQuery_Local(sql);
        }

        private bool isMISPatchExecuted = false;

        /// <summary>
        /// Returns true once writeDBConnectionMISSchema is built. Every failure, including the
        /// deliberate throws below and a missing connection_key row that makes Select(...)[0]
        /// throw, is caught and turned into false, with the exception message in errorReason. The
        /// SYS strings are not built here.
        /// </summary>
        private bool ResolveMISConnection(out string errorReason)
        {
            errorReason = "";
            try{
                Logger.LogToFile("Checking if OLAP patch is executed...");
                // Reads the DBA dictionary, so the production user needs access to DBA_TABLES; the
                // query only checks that GATEWAY owns the table.
                string query = "SELECT * FROM DBA_TABLES WHERE TABLE_NAME = 'MIS_CONNECTION_CONFIG' AND OWNER = 'GATEWAY'";
                DataSet dsMIS = GetDataSet(query);

                if (dsMIS.Tables[0].Rows.Count > 0){
                    Logger.LogToFile("MIS_CONNECTION_CONFIG table exists. OLAP patch is found executed.");
                    isMISPatchExecuted = true;
                }
                else{
                    Logger.LogToFile("MIS_CONNECTION_CONFIG table does not exist. OLAP patch is not executed.");
                    isMISPatchExecuted = false;

                    string reason = "OLAP patch has not been executed. Skipping OLAP database update process!!";
                    Logger.LogToFile(reason);
                    throw new System.Exception(reason);
                }

                Logger.LogToFile("OLAP patch is executed. Checking if OLAP is configured...");

                bool isWriteDBSameAsProd = false;

                query = "SELECT * FROM GATEWAY.MIS_CONNECTION_CONFIG";

                dsMIS = GetDataSet(query);

                // Select filters the configuration rows by key, and [0] takes the first match,
                // which requires the key row to exist.
                string encryptedPassword = dsMIS.Tables[0].Select("connection_key = 'MisretailPwd'")[0]["value"].ToString();
                // An empty stored value, or one whose characters all lie outside the Decrypt
                // lookup set, gives an empty password and the throw below.
                if (!string.IsNullOrEmpty(encryptedPassword))
                    writeDBConnectionMISPassword = Decrypt(encryptedPassword);
                else
                    writeDBConnectionMISPassword = "";                

                if (string.IsNullOrEmpty(writeDBConnectionMISPassword))
                {
                    string reason = "MIS password could not be retrieved. Skipping OLAP database update process!!";
                    Logger.LogToFile(reason);
                    throw new System.Exception(reason);
                }

                // The read data source is stored here.
                readDBConnection = dsMIS.Tables[0].Select("connection_key = 'ReadDBDataSource'")[0]["value"].ToString();
                // Only the exact value "Y" selects production as the write database; any other
                // value, including lower case "y", uses WriteDBDataSource.
                isWriteDBSameAsProd = (dsMIS.Tables[0].Select("connection_key = 'ProductionDBAsWriteDB'")[0]["value"].ToString() == "Y" ? true : false);

                if (isWriteDBSameAsProd){
                    Logger.LogToFile("OLAP is configured. Write DB is configured 'Same as Production DB'.");
                    isMISConfigured = true;

                    // Starts from the production connection string, so host and service stay the
                    // same and only the user and password change; the pooling and caching flags
                    // are set again explicitly.
                    OracleConnectionStringBuilder connBuilder = new OracleConnectionStringBuilder(POSDB.ConnectionString);
                    connBuilder.UserID = "MISRETAIL";
                    connBuilder.Password = writeDBConnectionMISPassword;
                    
                    connBuilder.StatementCacheSize = 0;
                    connBuilder.SelfTuning = false;
                    connBuilder.MetadataPooling = false;
                    connBuilder.Pooling = false;
                    connBuilder.StatementCachePurge = true;

                    writeDBConnectionMISSchema = connBuilder.ConnectionString;

                }
                else{
                    // WriteDBDataSource must hold a full connection string base. An empty value is
                    // the only case that ends resolution as not configured.
                    if (!string.IsNullOrEmpty(dsMIS.Tables[0].Select("connection_key = 'WriteDBDataSource'")[0]["value"].ToString())){
                        isMISConfigured = true;
                        writeDBConnectionSYSTEMSchema = dsMIS.Tables[0].Select("connection_key = 'WriteDBDataSource'")[0]["value"].ToString();
                        Logger.LogToFile("OLAP is configured. Write DB is configured as a separate database.");

                        OracleConnectionStringBuilder connBuilder = new OracleConnectionStringBuilder(writeDBConnectionSYSTEMSchema);
                        connBuilder.UserID = "MISRETAIL";
                        connBuilder.Password = writeDBConnectionMISPassword;
                        
                        connBuilder.StatementCacheSize = 0;
                        connBuilder.SelfTuning = false;
                        connBuilder.MetadataPooling = false;
                        connBuilder.Pooling = false;
                        connBuilder.StatementCachePurge = true;

                        writeDBConnectionMISSchema = connBuilder.ConnectionString;
                    }
                    else{
                        // Clearing the flag before throwing leaves isMISConfigured false for this
                        // instance.
                        isMISConfigured = false;
                        string reason = "OLAP is NOT configured. Write DB configuration is not found. Skipping OLAP database update process!!";
                        Logger.LogToFile(reason);
                        throw new System.Exception(reason);                        
                    }
                }            

                return true;
            }
            catch (Exception e)
            {
                errorReason = e.Message;
                return false;
            }
        }
        /// <summary>
        /// Runs the whole production-to-OLAP sync in a fixed order and throws on the first fatal
        /// failure; each stage wraps its error with a stage name and the last SQL or object
        /// attempted. The connection fields set here replace those from the constructor. Statements
        /// are not transactional, so a stopped run leaves earlier stages applied. The new
        /// MIS_VERSION is written only after every stage has passed, so an early stop leaves the
        /// versions different and the next run starts again.
        /// </summary>
        public void SyncOLAPSchemaFromProduction()
        {
            string DBLinkString = "", createTableSql = "", createIndexSql = "", tableName = "", indexName = "", newColumnsSqlIndex = "";
            string modColumnsSqlIndex = "", ViewList = "", viewText = "";
            string sql, MisVersionQuery, MisCubeQuery;
            string oltp_misVersion, write_misVersion;
            string templateTableName, functionProcedureName = null;
            string grantSchema, grantSql = "";
            string viewName, viewQuery;
            DataTable tableNames = null;
            DataSet dsMisVersion = new DataSet();
            
            Logger.LogToFile("Checking if OLAP patch is executed...");
            // Repeats the constructor's configuration checks but lets errors propagate, and also
            // builds the SYSDBA connection strings needed for grants.
            string query = "SELECT * FROM DBA_TABLES WHERE TABLE_NAME = 'MIS_CONNECTION_CONFIG' AND OWNER = 'GATEWAY'";
            DataSet dsMIS = GetDataSet(query);

            if (dsMIS.Tables[0].Rows.Count > 0){
                Logger.LogToFile("MIS_CONNECTION_CONFIG table exists. OLAP patch is found executed.");
                isMISPatchExecuted = true;
            }
            else{
                Logger.LogToFile("MIS_CONNECTION_CONFIG table does not exist. OLAP patch is not executed.");
                isMISPatchExecuted = false;

                string reason = "OLAP patch has not been executed. Skipping OLAP database update process!!";
                Logger.LogToFile(reason);
                throw new System.Exception(reason);
            }								

            Logger.LogToFile("OLAP patch is executed. Checking if OLAP is configured...");

            bool isWriteDBSameAsProd = false;

            query = "SELECT * FROM GATEWAY.MIS_CONNECTION_CONFIG";

            dsMIS = GetDataSet(query);

            // Without a MisretailPwd row, [0] throws here before any connection is tried.
            string encryptedPassword = dsMIS.Tables[0].Select("connection_key = 'MisretailPwd'")[0]["value"].ToString();
            if (!string.IsNullOrEmpty(encryptedPassword))
                writeDBConnectionMISPassword = Decrypt(encryptedPassword);
            else
                writeDBConnectionMISPassword = "";

            if (string.IsNullOrEmpty(writeDBConnectionMISPassword))
            {
                string reason = "MIS password could not be retrieved. Skipping OLAP database update process!!";
                Logger.LogToFile(reason);
                throw new System.Exception(reason);
            }

            readDBConnection = dsMIS.Tables[0].Select("connection_key = 'ReadDBDataSource'")[0]["value"].ToString();
            isWriteDBSameAsProd = (dsMIS.Tables[0].Select("connection_key = 'ProductionDBAsWriteDB'")[0]["value"].ToString() == "Y" ? true : false);

            if (isWriteDBSameAsProd)
            {
                Logger.LogToFile("OLAP is configured. Write DB is configured 'Same as Production DB'.");
                isMISConfigured = true;
                // When production is also the write database, the SYSDBA connection comes from the
                // SysConn string, not from the production string.
                writeDBConnectionSYSTEMSchema = conSystemStr;

                OracleConnectionStringBuilder connBuilder = new OracleConnectionStringBuilder(POSDB.ConnectionString);
                connBuilder.UserID = "MISRETAIL";
                connBuilder.Password = writeDBConnectionMISPassword;
                writeDBConnectionMISSchema = connBuilder.ConnectionString;

                // A fresh builder from the base string changes only the user and the DBA
                // privilege, so the password is whatever the base string already carries.
                connBuilder = new OracleConnectionStringBuilder(writeDBConnectionSYSTEMSchema);
                connBuilder.UserID = "SYS";
                connBuilder.DBAPrivilege = "SYSDBA";
                writeDBConnectionSYSchema = connBuilder.ConnectionString;
            }
            else
            {
                // Unlike ResolveMISConnection, these builders keep the pooling and caching
                // settings of the base string.
                if (!string.IsNullOrEmpty(dsMIS.Tables[0].Select("connection_key = 'WriteDBDataSource'")[0]["value"].ToString()))
                {
                    isMISConfigured = true;
                    writeDBConnectionSYSTEMSchema = dsMIS.Tables[0].Select("connection_key = 'WriteDBDataSource'")[0]["value"].ToString();
                    Logger.LogToFile("OLAP is configured. Write DB is configured as a separate database.");

                    OracleConnectionStringBuilder connBuilder = new OracleConnectionStringBuilder(writeDBConnectionSYSTEMSchema);
                    connBuilder.UserID = "MISRETAIL";
                    connBuilder.Password = writeDBConnectionMISPassword;
                    writeDBConnectionMISSchema = connBuilder.ConnectionString;

                    connBuilder = new OracleConnectionStringBuilder(writeDBConnectionSYSTEMSchema);
                    connBuilder.UserID = "SYS";
                    connBuilder.DBAPrivilege = "SYSDBA";
                    writeDBConnectionSYSchema = connBuilder.ConnectionString;
                }
                else
                {
                    isMISConfigured = false;
                    string reason = "OLAP is NOT configured. Write DB configuration is not found. Skipping OLAP database update process!!";
                    Logger.LogToFile(reason);
                    throw new System.Exception(reason);
                }
            }

            // Check if OLAP schema can be connected at all
            try
            {
                Logger.LogToFile("Checking Write DB connection USER schema...");
                // Opening and closing once proves the MIS credentials and host work before any DDL
                // is attempted.
                OracleConnection conWriteDBMIS = new OracleConnection(writeDBConnectionMISSchema);
                conWriteDBMIS.Open();
                conWriteDBMIS.Close();
                isWriteDBMISSchemaAvailable = true;
                Logger.LogToFile("Write DB connection USER schema connected successfully!!");
            }
            catch (Exception ex)
            {
                Logger.LogToFile("ERROR: Write DB connection MIS schema could not be connected!!");
                Logger.LogError(ex);
                isWriteDBMISSchemaAvailable = false;
                OracleConnectionStringBuilder connBuilder = new OracleConnectionStringBuilder(writeDBConnectionMISSchema);



                // The message shows the host and user taken from the MIS connection string and
                // leaves out the password.
                string reason = "OLAP Database connection is not available. Skipping OLAP database update process. Please verify Cube Manager setup in Tordarix Web once Auto Update completes. !!\n\nFailed connection detail:\n\n HOST: " + connBuilder.DataSource + "\n USER: " + connBuilder.UserID;
                Logger.LogToFile(reason);
                throw new System.Exception(reason);
            }
            Logger.LogToFile(String.Format("Getting MISRETAIL version from production database..."));
            MisVersionQuery = "SELECT * FROM GATEWAY.PACKDEF";
            dsMisVersion = GetDataSet(MisVersionQuery);
            
            // Rows[0] requires Packdef to have a row; an empty table throws
            // IndexOutOfRangeException, which is not wrapped.
            oltp_misVersion = dsMisVersion.Tables[0].Rows[0]["MIS_VERSION"].ToString();
            
            Logger.LogToFile(String.Format("Production database MIS_VERSION = {0}", oltp_misVersion));
            Logger.LogToFile(String.Format("Getting MISRETAIL version from OLAP database..."));

            MisVersionQuery = "SELECT * FROM PACKDEF";
            dsMisVersion = GetDataSetOLAP(MisVersionQuery);
            // An OLAP PACKDEF without a MIS_VERSION column marks an OLAP schema that was never
            // prepared, and the sync stops before any change.
            if (!dsMisVersion.Tables[0].Columns.Contains("MIS_VERSION")){
                string reason = string.Format("Specified OLAP database needs configuration. Please use Tordarix Web to configure OLAP database first.");
                Logger.LogToFile(reason);
                throw new Exception(reason);				
            }


            // Rows[0] again requires a row in the OLAP PACKDEF.
            write_misVersion = dsMisVersion.Tables[0].Rows[0]["MIS_VERSION"].ToString();            
            
            Logger.LogToFile(String.Format("Production database MIS_VERSION = {0}", write_misVersion));
            
            // The comparison is an exact string match; any difference, including an OLAP version
            // newer than production, starts the sync.
            if (write_misVersion == oltp_misVersion){
                string reason = String.Format("Production database OLAP version is same as OLAP database version. Update is not required.");
                Logger.LogToFile(reason);
                Exception ex = new Exception(reason);
                // The tag lets a caller tell "nothing to do" apart from a failure by checking
                // Exception.Data instead of parsing the message.
                ex.Data.Add(HOAutoUpdateDataAccess.FAILREASON, "OLAP_VERSION_SAME");
                throw ex;
            }
            
            Logger.LogToFile(String.Format("Checking if any OLAP cube refresh session is in progress..."));
            string cubeRefreshSessionQuery = "select * from olap_cube_session";
            // Read from production; a single row in olap_cube_session blocks the whole sync before
            // any DDL runs.
            dsMisVersion = GetDataSet(cubeRefreshSessionQuery);

            if (dsMisVersion.Tables[0].Rows.Count > 0){
                Logger.LogToFile(String.Format("One or more OLAP cube refresh session is in progress. Please stop all cube refresh sessions and then start update!!"));
                throw new System.Exception("One or more OLAP cube refresh session is in progress. Please stop all cube refresh sessions and then start update!!");
            }

            try{
                Logger.LogToFile(String.Format("Start creating DB link (to Production) in MIS DB..."));
                OracleConnectionStringBuilder connBuilder = new OracleConnectionStringBuilder(POSDB.ConnectionString);
                string productionDBPassword = connBuilder.Password;
                // This SELECT runs in production. It reads the host of the existing public
                // DB_LINK_TO_READ link from SYS.DBA_DB_LINKS and returns a complete CREATE
                // DATABASE LINK statement for the current user with the production password. It
                // returns no row when that public link is absent.
                string createDBLinkQuery = "SELECT 'CREATE DATABASE LINK DB_LINK_TO_READ CONNECT TO ' || USER || ' IDENTIFIED BY " + productionDBPassword + " USING ' || CHR(39) || HOST || CHR(39) AS DB_LINK_SQL FROM SYS.DBA_DB_LINKS WHERE  DB_LINK = 'DB_LINK_TO_READ' AND OWNER = 'PUBLIC'";
                
                dsMisVersion = GetDataSet(createDBLinkQuery);
                DBLinkString = dsMisVersion.Tables[0].Rows[0]["DB_LINK_SQL"].ToString();

                // Executed in the OLAP schema through the helper that does not log statement text.
                RunExecuteNonQuery_OLAP(DBLinkString);
                Logger.LogToFile(String.Format("DB Link created in MIS DB."));
            }
            catch (Exception)
            {
                // Any failure, from a missing public link (Rows[0] throws) to a link that already
                // exists in OLAP, is logged as "exists" and the sync continues.
                Logger.LogToFile(String.Format("DB Link exists in MIS schema."));
            }

            try{
                Logger.LogToFile(String.Format("Start syncing new CUBE tables released in production schema..."));
                // Runs in OLAP. It lists the columns of production tables named MIS_CUBE$... whose
                // template T$..._0 does not yet exist in MISRETAIL; for example, MIS_CUBE$X maps
                // to T$X_0. Ordering by name, column id and column name keeps each table's columns
                // in definition order.
                MisCubeQuery = "SELECT REPLACE(TABLE_NAME, 'MIS_CUBE$','T$') || '_0' TABLE_NAME, COLUMN_ID, COLUMN_NAME, DATA_TYPE, NVL(DATA_SCALE,0) DATA_SCALE, NVL(DATA_PRECISION,0) DATA_PRECISION, DATA_LENGTH, OWNER FROM SYS.DBA_TAB_COLUMNS@DB_LINK_TO_OLTP WHERE OWNER = (SELECT DB_USERNAME FROM GATEWAY.INSTALLATION@DB_LINK_TO_OLTP) AND TABLE_NAME IN (SELECT TABLE_NAME FROM SYS.DBA_TABLES@DB_LINK_TO_OLTP WHERE OWNER = (SELECT DB_USERNAME FROM  GATEWAY.INSTALLATION@DB_LINK_TO_OLTP) AND TABLE_NAME LIKE 'MIS_CUBE$%' MINUS SELECT REPLACE(REPLACE(TABLE_NAME, 'T$', 'MIS_CUBE$'), '_0') FROM DBA_TABLES WHERE OWNER = 'MISRETAIL' AND SUBSTR(TABLE_NAME,1, 2) = 'T$' AND SUBSTR(TABLE_NAME,-2) = '_0') ORDER BY 1,2,3";
                dsMisVersion = GetDataSetOLAP(MisCubeQuery);

                // ToTable(true, ...) gives one row per distinct table name, and each table's
                // column rows are then picked back out of the full result with Select.
                tableNames = dsMisVersion.Tables[0].DefaultView.ToTable(true, "TABLE_NAME");    
                foreach (DataRow tblRow in tableNames.Rows)
                {                    
                    tableName = tblRow["TABLE_NAME"].ToString();
                    DataRow[] columnDataRows = dsMisVersion.Tables[0].Select("TABLE_NAME = '" + tableName + "'");

                    createTableSql = BuildColumnDDL(tableName, columnDataRows);
                    // The column list from BuildColumnDDL has no trailing comma, so it can be
                    // wrapped in parentheses directly.
                    createTableSql = "CREATE TABLE " + tableName + " (" + createTableSql + ")";

                    RunLoggedExecuteNonQuery_OLAP(createTableSql);
                    // Index names are cut so that "INX_" plus at most 23 characters plus "_01"
                    // stays within 30 characters: 4 + 23 + 3 = 30. Both indexes are created right
                    // after the table.
                    createIndexSql = string.Format("CREATE INDEX INX_{0}_01 ON {1}(CUBECODE)", tableName.Substring(0, tableName.Length > 23 ? 23 : tableName.Length), tableName);
                    RunLoggedExecuteNonQuery_OLAP(createIndexSql);
                    createIndexSql = string.Format("CREATE INDEX INX_{0}_02 ON {1}(BARCODE)", tableName.Substring(0, tableName.Length > 23 ? 23 : tableName.Length), tableName);
                    RunLoggedExecuteNonQuery_OLAP(createIndexSql);

                }                                          
                Logger.LogToFile(String.Format("Completed syncing new CUBE tables released in production schema."));
                Logger.LogToFile("");

                Logger.LogToFile(String.Format("Start syncing new MASTER tables released in production schema..."));
                // Same pattern for master tables: MIS_MAS$X in production becomes MAS$X in
                // MISRETAIL. Master tables get no indexes in this stage.
                MisCubeQuery = "SELECT REPLACE(TABLE_NAME, 'MIS_MAS$', 'MAS$') TABLE_NAME, COLUMN_ID, COLUMN_NAME, DATA_TYPE, NVL(DATA_SCALE,0) DATA_SCALE, NVL(DATA_PRECISION,0) DATA_PRECISION, DATA_LENGTH, OWNER FROM SYS.DBA_TAB_COLUMNS@DB_LINK_TO_OLTP WHERE OWNER = (SELECT DB_USERNAME FROM GATEWAY.INSTALLATION@DB_LINK_TO_OLTP) AND TABLE_NAME IN (SELECT TABLE_NAME FROM SYS.DBA_TABLES@DB_LINK_TO_OLTP WHERE OWNER = (SELECT DB_USERNAME FROM  GATEWAY.INSTALLATION@DB_LINK_TO_OLTP) AND TABLE_NAME LIKE 'MIS_MAS$%' MINUS SELECT REPLACE(TABLE_NAME, 'MAS$', 'MIS_MAS$') FROM DBA_TABLES WHERE OWNER = 'MISRETAIL' AND TABLE_NAME LIKE 'MAS$%') ORDER BY 1,2,3";
                dsMisVersion = GetDataSetOLAP(MisCubeQuery);

                tableNames = dsMisVersion.Tables[0].DefaultView.ToTable(true, "TABLE_NAME");
                foreach (DataRow tblRow in tableNames.Rows)
                {
                    tableName = tblRow["TABLE_NAME"].ToString();
                    DataRow[] columnDataRows = dsMisVersion.Tables[0].Select("TABLE_NAME = '" + tableName + "'");

                    createTableSql = BuildColumnDDL(tableName, columnDataRows);
                    createTableSql = "CREATE TABLE " + tableName + " (" + createTableSql + ")";

                    RunLoggedExecuteNonQuery_OLAP(createTableSql);
                }
                Logger.LogToFile(String.Format("Completed syncing new CUBE tables released in production schema."));

            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                // The new exception takes ex.InnerException, not ex, as its inner exception; ex
                // itself has already been logged by LogError. createTableSql holds the last DDL
                // built, which points to the failing table.
                throw new System.Exception("ERROR occured in Template table synchronization.\n\n" + ex.Message + "\n\n" + createTableSql, ex.InnerException);
            }

            try{
                Logger.LogToFile(String.Format("Start syncing OTHER tables in production schema..."));
                MisCubeQuery = "SELECT TABLE_NAME FROM OLAP_OTHER_TABLE_LIST ";
                // The list of OTHER tables comes from production, and each one is rebuilt from
                // scratch in OLAP on every sync.
                dsMisVersion = GetDataSet(MisCubeQuery);

                tableNames = dsMisVersion.Tables[0].DefaultView.ToTable(true, "TABLE_NAME");
                foreach (DataRow tblRow in tableNames.Rows) {
                    tableName = tblRow["TABLE_NAME"].ToString();
                    //Old version tables are dropped
                    createTableSql = "DROP TABLE " + tableName;
                    try
                    {
                        // Dropping removes any rows the OLAP copy held. A failed drop is only
                        // logged as "does not exist", and the create still follows.
                        RunLoggedExecuteNonQuery_OLAP(createTableSql);
                        Logger.LogToFile(String.Format("Table {0} exists in MIS schema, will be dropped and created.", tableName));
                    }
                    catch (Exception)
                    {
                        Logger.LogToFile(String.Format("Table {0} does not exist in MIS schema, will be created.", tableName));
                    }

                    // WHERE 1 = 2 copies the column definitions of the production table through
                    // the link but no rows.
                    createTableSql = "CREATE TABLE " + tableName + " AS SELECT * FROM " + tableName + "@DB_LINK_TO_OLTP WHERE 1 = 2";

                    RunLoggedExecuteNonQuery_OLAP(createTableSql);
                }
                Logger.LogToFile(String.Format("Completed syncing OTHER tables in production schema."));

            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                throw new System.Exception("ERROR occured in OTHER table synchronization.\n\n" + ex.Message + "\n\n" + createTableSql, ex.InnerException);
            }

            try{
                // Get all OTHER table indexes
                string allOtherTableIndexQuery = "SELECT A.* FROM USER_INDEXES A WHERE A.TABLE_NAME IN (SELECT TABLE_NAME FROM OLAP_OTHER_TABLE_LIST) ";
                // Indexes are read from production's USER_INDEXES for the tables in
                // OLAP_OTHER_TABLE_LIST, so the OLAP indexes mirror production's names and
                // columns.
                dsMisVersion = GetDataSet(allOtherTableIndexQuery);

                // ToTable(true) with no column list removes only rows that are duplicated in every
                // column.
                DataTable indexNames = dsMisVersion.Tables[0].DefaultView.ToTable(true);
                foreach (DataRow indxRow in indexNames.Rows){
                    indexName = indxRow["INDEX_NAME"].ToString();
                    tableName = indxRow["TABLE_NAME"].ToString();


                    // Columns come from production in COLUMN_POSITION order, and BuildIndexDDL
                    // keeps that order in the column list.
                    string indexColumnQuery = string.Format("SELECT* FROM USER_IND_COLUMNS WHERE INDEX_NAME = '{0}' ORDER BY COLUMN_POSITION", indexName);
                    DataSet dsIndexColumns = GetDataSet(indexColumnQuery);

                    // A failed drop counts as "index not present", and the index is recreated
                    // either way.
                    createTableSql = "DROP INDEX " + indexName;
                    try{
                        RunLoggedExecuteNonQuery_OLAP(createTableSql);

                        Logger.LogToFile(String.Format("Index {0} on table {1} exists in MIS schema, will be dropped and created.", indexName, tableName));
                    }
                    catch (Exception)
                    {
                        Logger.LogToFile(String.Format("Index {0} on table {1} does not exist in MIS schema, will be created.", indexName, tableName));
                    }

                    // The rebuilt index is always a plain index in the GINOLAP tablespace,
                    // whatever kind the production index was.
                    createIndexSql = BuildIndexDDL(indexName, tableName, dsIndexColumns.Tables[0]);

                    RunLoggedExecuteNonQuery_OLAP(createIndexSql);
                }
                Logger.LogToFile(String.Format("Completed syncing OTHER table indexes to production schema."));
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                throw new System.Exception("ERROR occured in OTHER table index synchronization.\n\n" + ex.Message + "\n\n" + createTableSql, ex.InnerException);
            }
            try{
                Logger.LogToFile(String.Format("Start syncing MASTER table indexes to MIS schema..."));
                // Runs in production. It lists master indexes owned by the production user that
                // the write database, read through DB_LINK_TO_WRITE, lacks under MISRETAIL.
                // REPLACE(..., 'MIS_') removes every MIS_ from the table name, so MIS_MAS$X maps
                // to MAS$X.
                string masterIndexQuery = "SELECT A.INDEX_NAME, REPLACE (A.TABLE_NAME, 'MIS_') TABLE_NAME FROM DBA_INDEXES A WHERE A.INDEX_NAME LIKE 'MAS$%' AND OWNER = (SELECT DB_USERNAME FROM GATEWAY.INSTALLATION @DB_LINK_TO_OLTP) MINUS SELECT A.INDEX_NAME, A.TABLE_NAME FROM DBA_INDEXES@DB_LINK_TO_WRITE A WHERE A.INDEX_NAME LIKE 'MAS$%' AND OWNER = 'MISRETAIL'";
                dsMisVersion = GetDataSet(masterIndexQuery);

                DataTable indexNames = dsMisVersion.Tables[0].DefaultView.ToTable(true);
                foreach (DataRow indxRow in indexNames.Rows){
                    indexName = indxRow["INDEX_NAME"].ToString();
                    tableName = indxRow["TABLE_NAME"].ToString();


                    string indexColumnQuery = string.Format("SELECT* FROM USER_IND_COLUMNS WHERE INDEX_NAME = '{0}' ORDER BY COLUMN_POSITION", indexName);
                    // Index columns are read from production's USER_IND_COLUMNS by index name, the
                    // same as for OTHER tables.
                    DataSet dsIndexColumns = GetDataSet(indexColumnQuery);

                    createTableSql = "DROP INDEX " + indexName;
                    try{
                        RunLoggedExecuteNonQuery_OLAP(createTableSql);

                        Logger.LogToFile(String.Format("Index {0} on table {1} exists in MIS schema, will be dropped and created.", indexName, tableName));
                    }
                    catch (Exception)
                    {
                        Logger.LogToFile(String.Format("Index {0} on table {1} does not exist in MIS schema, will be created.", indexName, tableName));
                    }

                    createIndexSql = BuildIndexDDL(indexName, tableName, dsIndexColumns.Tables[0]);

                    RunLoggedExecuteNonQuery_OLAP(createIndexSql);
                }
                Logger.LogToFile(String.Format("Completed syncing MASTER table indexes to MIS schema."));

            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                throw new System.Exception("ERROR occured in master table index synchronization.\n\n" + ex.Message + "\n\n" + createTableSql, ex.InnerException);
            }

            try
            {
                Logger.LogToFile(String.Format("Start syncing new columns released in production schema..."));
                // Runs in OLAP. It lists (template table, column) pairs that exist in production
                // cube tables but are missing from the T$..._0 template.
                MisCubeQuery = "SELECT REPLACE(TABLE_NAME,'MIS_CUBE$','T$')||'_0' TABLE_NAME,COLUMN_NAME FROM SYS.DBA_TAB_COLUMNS@DB_LINK_TO_OLTP WHERE OWNER = (SELECT DB_USERNAME FROM GATEWAY.INSTALLATION @DB_LINK_TO_OLTP) AND TABLE_NAME  LIKE 'MIS_CUBE$%' MINUS SELECT TABLE_NAME,COLUMN_NAME FROM DBA_TAB_COLUMNS WHERE  OWNER = 'MISRETAIL' AND SUBSTR(TABLE_NAME,1, 2) = 'T$' AND SUBSTR(TABLE_NAME,-2) = '_0' ";
				dsMisVersion = GetDataSetOLAP(MisCubeQuery);

                tableNames = dsMisVersion.Tables[0].DefaultView.ToTable(true, "TABLE_NAME");
                foreach (DataRow tblRow in tableNames.Rows)
                {
                    tableName = tblRow["TABLE_NAME"].ToString();

                    // GetDDLForNewColumnsInTable ends with a comma, which TrimEnd removes. The
                    // result is a list such as "A NUMBER (10,2), B DATE" for ADD ( ... ).
                    newColumnsSqlIndex = GetDDLForNewColumnsInTable(tableName, false).TrimEnd(',');

                    // Finds the other tables built from the same template. "_0" is replaced with
                    // an escaped underscore, so T$X_0 becomes the pattern T$X\_% with ESCAPE '\',
                    // matching T$X_1, T$X_25 and similar names while excluding the template
                    // itself.
                    string tablesBaseQuery = "SELECT TABLE_NAME FROM SYS.DBA_TABLES WHERE OWNER = 'MISRETAIL' AND TABLE_NAME LIKE '" + tableName.Replace("_0", @"\_") + "%' ESCAPE '\\' AND TABLE_NAME != '" + tableName + "' ORDER BY TABLE_NAME";
                    DataSet baseTablesDs = GetDataSetOLAP(tablesBaseQuery);

                    if (baseTablesDs.Tables.Count > 0)
                    {
                        foreach(DataRow baseRow in baseTablesDs.Tables[0].Rows)
                        {
                            functionProcedureName = baseRow["TABLE_NAME"].ToString();
                            try
                            {
                                createIndexSql = "ALTER TABLE " + functionProcedureName + " ADD (" + newColumnsSqlIndex + ")";
                                RunLoggedExecuteNonQuery_OLAP(createIndexSql);
                            }
                            catch (Exception exe)
                            {
                                // ORA-01430 is the Oracle error for adding a column that already
                                // exists, so a table already altered by an earlier run is skipped;
                                // any other error ends the stage.
                                if (exe.Message.Contains("ORA-01430"))
                                {
                                    continue;
                                }
                                throw;
                            }
                        }
                    }
                    // The template is altered after its siblings. Because the column query above
                    // compares against the template, a failure on a sibling leaves these columns
                    // listed as new for the next run.
                    createIndexSql = "ALTER TABLE " + tableName + " ADD (" + newColumnsSqlIndex + ")";
                    RunLoggedExecuteNonQuery_OLAP(createIndexSql);
                }
                Logger.LogToFile(String.Format("Completed syncing new columns released in production schema."));
                Logger.LogToFile("");

                Logger.LogToFile(String.Format("Start syncing new columns released in MASTER tables in production schema..."));
                MisCubeQuery = "SELECT REPLACE(TABLE_NAME, 'MIS_MAS$', 'MAS$') TABLE_NAME,COLUMN_NAME FROM SYS.DBA_TAB_COLUMNS@DB_LINK_TO_OLTP WHERE OWNER = (SELECT DB_USERNAME FROM GATEWAY.INSTALLATION @DB_LINK_TO_OLTP) AND TABLE_NAME LIKE 'MIS_MAS$%' MINUS SELECT TABLE_NAME, COLUMN_NAME FROM DBA_TAB_COLUMNS WHERE OWNER = 'MISRETAIL' AND TABLE_NAME LIKE 'MAS$%' ";
                dsMisVersion = GetDataSetOLAP(MisCubeQuery);

                tableNames = dsMisVersion.Tables[0].DefaultView.ToTable(true, "TABLE_NAME");
                foreach (DataRow tblRow in tableNames.Rows)
                {
                    tableName = tblRow["TABLE_NAME"].ToString();

                    // Master tables have no numbered copies, so only the table itself is altered.
                    newColumnsSqlIndex = GetDDLForNewColumnsInTable(tableName, true).TrimEnd(',');

                    createIndexSql = "ALTER TABLE " + tableName + " ADD (" + newColumnsSqlIndex + ")";
                    RunLoggedExecuteNonQuery_OLAP(createIndexSql);
                }
                Logger.LogToFile(String.Format("Completed syncing new columns in MASTER tables released in production schema."));
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                throw new System.Exception("ERROR occured in new column synchronization.\n\n" + ex.Message + "\n\n" + createIndexSql, ex.InnerException);
            }

            try{
                Logger.LogToFile(String.Format("Start syncing modified columns released in production schema..."));
                // Runs in OLAP. It lists rows where name, column id, type, scale, precision or
                // length differ between production and the template, so a column that differs only
                // in position is listed too.
                MisCubeQuery = "SELECT REPLACE(TABLE_NAME,'MIS_CUBE$','T$')||'_0' TABLE_NAME, COLUMN_NAME, COLUMN_ID, DATA_TYPE, DATA_SCALE, DATA_PRECISION, DATA_LENGTH FROM SYS.DBA_TAB_COLUMNS@DB_LINK_TO_OLTP WHERE OWNER = (SELECT DB_USERNAME FROM GATEWAY.INSTALLATION @DB_LINK_TO_OLTP) AND TABLE_NAME LIKE 'MIS_CUBE$%' MINUS SELECT TABLE_NAME, COLUMN_NAME, COLUMN_ID, DATA_TYPE, DATA_SCALE, DATA_PRECISION, DATA_LENGTH FROM DBA_TAB_COLUMNS WHERE OWNER = 'MISRETAIL' AND SUBSTR(TABLE_NAME,1, 2) = 'T$' AND SUBSTR(TABLE_NAME,-2) = '_0' ";
                dsMisVersion = GetDataSetOLAP(MisCubeQuery);

                tableNames = dsMisVersion.Tables[0].DefaultView.ToTable(true, "TABLE_NAME");
                foreach (DataRow tblRow in tableNames.Rows)
                {
                    tableName = tblRow["TABLE_NAME"].ToString();

                    // The MODIFY list restates each listed column with production's current type,
                    // length, precision and scale.
                    modColumnsSqlIndex = GetDDLForModifiedColumnsInTable(tableName, false).TrimEnd(',');

                    string tablesBaseQuery = "SELECT TABLE_NAME FROM SYS.DBA_TABLES WHERE OWNER = 'MISRETAIL' AND TABLE_NAME LIKE '" + tableName.Replace("_0", @"\_") + "%' ESCAPE '\\' AND TABLE_NAME != '" + tableName + "'";
                    DataSet baseTablesDs = GetDataSetOLAP(tablesBaseQuery);

                    if (baseTablesDs.Tables.Count > 0)
                    {
                        foreach (DataRow baseRow in baseTablesDs.Tables[0].Rows)
                        {
                            functionProcedureName = baseRow["TABLE_NAME"].ToString();
                            // No Oracle error is skipped here, so any failing sibling ends the
                            // stage before the template is modified.
                            createIndexSql = "ALTER TABLE " + functionProcedureName + " MODIFY (" + modColumnsSqlIndex + ")";
                            RunLoggedExecuteNonQuery_OLAP(createIndexSql);
                        }
                    }
                    createIndexSql = "ALTER TABLE " + tableName + " MODIFY (" + modColumnsSqlIndex + ")";
                    RunLoggedExecuteNonQuery_OLAP(createIndexSql);
                }
                Logger.LogToFile(String.Format("Completed syncing modified columns released in production schema."));

                Logger.LogToFile(String.Format("Start syncing modified columns released in MASTER tables in production schema..."));
                MisCubeQuery = "SELECT REPLACE(TABLE_NAME, 'MIS_MAS$', 'MAS$') TABLE_NAME, COLUMN_NAME, COLUMN_ID, DATA_TYPE, DATA_SCALE, DATA_PRECISION, DATA_LENGTH FROM SYS.DBA_TAB_COLUMNS@DB_LINK_TO_OLTP WHERE OWNER = (SELECT DB_USERNAME FROM GATEWAY.INSTALLATION @DB_LINK_TO_OLTP) AND TABLE_NAME LIKE 'MIS_MAS$%' MINUS SELECT TABLE_NAME, COLUMN_NAME, COLUMN_ID, DATA_TYPE, DATA_SCALE, DATA_PRECISION, DATA_LENGTH FROM DBA_TAB_COLUMNS WHERE OWNER = 'MISRETAIL' AND TABLE_NAME LIKE 'MAS$%' ";
                dsMisVersion = GetDataSetOLAP(MisCubeQuery);

                tableNames = dsMisVersion.Tables[0].DefaultView.ToTable(true, "TABLE_NAME");
                foreach (DataRow tblRow in tableNames.Rows)
                {
                    tableName = tblRow["TABLE_NAME"].ToString();

                    modColumnsSqlIndex = GetDDLForModifiedColumnsInTable(tableName, true).TrimEnd(',');

                    createIndexSql = "ALTER TABLE " + tableName + " MODIFY (" + modColumnsSqlIndex + ")";
                    RunLoggedExecuteNonQuery_OLAP(createIndexSql);
                }
                Logger.LogToFile(String.Format("Completed syncing modified columns released in MASTER tables in production schema."));
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                throw new System.Exception("ERROR occured in modified column synchronization.\n\n" + ex.Message + "\n\n" + createIndexSql, ex.InnerException);
            }

            try{
                Logger.LogToFile(String.Format("Start syncing modified function/procedures in production schema..."));

                // The object list is read from production. Each object's source is then read from
                // production's DBA_SOURCE for the connected user and recreated in OLAP.
                sql = "SELECT * FROM OLAP_FUN_PRC_PKG_LIST WHERE OBJECT_TYPE = 'FUNCTION' OR OBJECT_TYPE = 'PROCEDURE'";
                dsMisVersion = GetDataSet(sql);

                // dsMisVersion is reassigned inside the loop, but foreach evaluated its rows
                // collection once, so the iteration continues over the original object list.
                foreach (DataRow row in dsMisVersion.Tables[0].Rows)
                {
                    functionProcedureName = row["OBJECT_NAME"].ToString();
                    // REPLACE(TEXT, CHR(10)) strips the line feed at the end of each stored source
                    // line; the lines are rejoined with "\n" in LINE order.
                    MisCubeQuery = string.Format("SELECT REPLACE(TEXT, CHR(10)) TEXT FROM DBA_SOURCE WHERE NAME = '{0}' AND OWNER = USER ORDER BY LINE", functionProcedureName);
                    dsMisVersion = GetDataSet(MisCubeQuery);
                    if (dsMisVersion.Tables[0].Rows.Count > 0)
                    {
                        newColumnsSqlIndex = "";
                        foreach (DataRow fnRow in dsMisVersion.Tables[0].Rows)
                        {
                            newColumnsSqlIndex = newColumnsSqlIndex + fnRow["TEXT"].ToString() + "\n";
                        }
                        newColumnsSqlIndex = newColumnsSqlIndex.TrimEnd('\n');
                        // Stored source begins with the object keyword, such as FUNCTION name ...,
                        // so prefixing CREATE OR REPLACE gives a statement that replaces the OLAP
                        // copy.
                        newColumnsSqlIndex = "CREATE OR REPLACE " + newColumnsSqlIndex;
                        RunExecuteNonQuery_OLAP(newColumnsSqlIndex);
                    }
                }

                Logger.LogToFile(String.Format("Completed syncing modified function/procedures in production schema..."));
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                // The message names the last object processed, which is the failing one when the
                // error came from RunExecuteNonQuery_OLAP.
                throw new System.Exception("ERROR occured in function and procedure synchronization.\n\n" + ex.Message + "\n\n" + functionProcedureName, ex.InnerException);
            }

            try{
                Logger.LogToFile(String.Format("Start syncing modified packages in production schema..."));

                sql = "SELECT * FROM OLAP_FUN_PRC_PKG_LIST WHERE OBJECT_TYPE = 'PACKAGE'";
                dsMisVersion = GetDataSet(sql);

                foreach (DataRow row in dsMisVersion.Tables[0].Rows)
                {
                    functionProcedureName = row["OBJECT_NAME"].ToString();
                    // The package specification is recreated before its body, because a body
                    // compiles against its specification.
                    MisCubeQuery = string.Format("SELECT REPLACE(TEXT, CHR(10)) TEXT FROM DBA_SOURCE WHERE TYPE = 'PACKAGE' AND NAME = '{0}' AND OWNER = USER ORDER BY LINE", functionProcedureName);
                    dsMisVersion = GetDataSet(MisCubeQuery);
                    if (dsMisVersion.Tables[0].Rows.Count > 0)
                    {
                        newColumnsSqlIndex = "";
                        foreach (DataRow fnRow in dsMisVersion.Tables[0].Rows)
                        {
                            newColumnsSqlIndex = newColumnsSqlIndex + fnRow["TEXT"].ToString() + "\n";
                        }
                        newColumnsSqlIndex = newColumnsSqlIndex.TrimEnd('\n');
                        newColumnsSqlIndex = "CREATE OR REPLACE " + newColumnsSqlIndex;
                        RunExecuteNonQuery_OLAP(newColumnsSqlIndex);
                    }

                    // A package without a body returns no rows here, and the body step is skipped.
                    MisCubeQuery = string.Format("SELECT REPLACE(TEXT, CHR(10)) TEXT FROM DBA_SOURCE WHERE TYPE = 'PACKAGE BODY' AND NAME = '{0}' AND OWNER = USER ORDER BY LINE", functionProcedureName);
                    dsMisVersion = GetDataSet(MisCubeQuery);
                    if (dsMisVersion.Tables[0].Rows.Count > 0)
                    {
                        newColumnsSqlIndex = "";
                        foreach (DataRow fnRow in dsMisVersion.Tables[0].Rows)
                        {
                            newColumnsSqlIndex = newColumnsSqlIndex + fnRow["TEXT"].ToString() + "\n";
                        }
                        newColumnsSqlIndex = newColumnsSqlIndex.TrimEnd('\n');
                        newColumnsSqlIndex = "CREATE OR REPLACE " + newColumnsSqlIndex;
                        RunExecuteNonQuery_OLAP(newColumnsSqlIndex);
                    }
                }

                Logger.LogToFile(String.Format("Completed syncing modified packages in production schema."));
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                throw new System.Exception("ERROR occured in package and package body synchronization.\n\n" + ex.Message + "\n\n" + functionProcedureName, ex.InnerException);
            }

            try{
                Logger.LogToFile(String.Format("Check whether master data refresh job is available in OLAP schema..."));

                // Checks for the scheduler job in OLAP; when it is absent, the named procedure is
                // called to submit it, and an existing job is left unchanged.
                dsMisVersion = GetDataSetOLAP("SELECT * FROM DBA_SCHEDULER_JOBS WHERE JOB_NAME = 'MASTERDATA_ETL_JOB' AND OWNER = 'MISRETAIL'");

                bool isJobAvailable = dsMisVersion.Tables[0].Rows.Count > 0;

                if (!isJobAvailable){
                    Logger.LogToFile(String.Format("Creating scheduled job in OLAP database..."));
                    string jobProcedure = "MIS_PRC_SUBMIT_MASTER_ETL_JOB";
                    // With asStoredProc true, the text is only the procedure name, and it is
                    // executed with no parameters.
                    RunLoggedExecuteNonQuery_OLAP(jobProcedure, true);

                    Logger.LogToFile(String.Format("Scheduled job creation completed in OLAP database."));
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                throw new System.Exception("ERROR occured in master data refresh job creation.\n\n" + ex.Message, ex.InnerException);
            }


            try
            {
                Logger.LogToFile(String.Format("Check whether Cube data migration job is available in OLAP schema..."));

                dsMisVersion = GetDataSetOLAP("SELECT * FROM DBA_SCHEDULER_JOBS WHERE JOB_NAME = 'CUBEDATA_MIG_JOB' AND OWNER = 'MISRETAIL'");

                bool isJobAvailable = dsMisVersion.Tables[0].Rows.Count > 0;

                if (!isJobAvailable)
                {
                    Logger.LogToFile(String.Format("Creating cube data scheduled job in OLAP database..."));                    
                    string jobProcedure = "MIS_PRC_START_CUBEDATA_MIG";
                    RunLoggedExecuteNonQuery_OLAP(jobProcedure, true);

                    Logger.LogToFile(String.Format("Cube data migration scheduled job creation completed in OLAP database."));
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                throw new System.Exception("ERROR occured in Cube data migration job creation.\n\n" + ex.Message, ex.InnerException);
            }

            Logger.LogToFile(String.Format("Start rebuilding views in OLAP database..."));
            //Generate and Recompile OLAP Views
            sql = "SELECT * FROM OLAP_DATACUBE ORDER BY CODE";
            // Cube definitions come from production in CODE order. An empty list skips both view
            // rebuilding and the persisted view step.
            dsMisVersion = GetDataSet(sql);
            viewName = "";
            viewQuery = "";
            ViewList = "";
            viewText = "";
            System.Data.DataSet viewQueries = new DataSet();
            List<string> viewQueriesList = new List<string>();
            try
            {
                if (dsMisVersion.Tables[0].Rows.Count > 0)
                {
                    //Create cube views
                    foreach (DataRow rowT in dsMisVersion.Tables[0].Rows)
                    {
                        // int.Parse throws on a non-numeric CODE, which ends the view stage
                        // through the wrapper below.
                        int cubeConfigCode = int.Parse(rowT["CODE"].ToString());

                        viewName = rowT["CUBE_CONFIG_NAME"].ToString();
                        // Every "_OLD" in the name is removed before the table and view names are
                        // derived.
                        viewName = viewName.Replace("_OLD", "");

                        tableName = viewName;
                        query = "SELECT * FROM OLAP_DATACUBE_LIST WHERE DATACUBE_CODE = " + cubeConfigCode;
                        viewQueries = GetDataSet(query);
                        viewQueriesList = new List<string>();
                        foreach (DataRow viewRow in viewQueries.Tables[0].Rows)
                        {
                            // Data table name per cube entry: CUBE$ becomes T$ and the entry's
                            // CUBE_CODE is appended, so CUBE$X with code 3 gives T$X_3. Only
                            // tables that exist in OLAP join the view.
                            ViewList = viewName.Replace("CUBE$", "T$") + "_" + viewRow["CUBE_CODE"].ToString();
                            query = "SELECT * FROM USER_TABLES WHERE TABLE_NAME = '" + ViewList + "'";
                            DataSet dsTable = GetDataSetOLAP(query);
                            if (dsTable.Tables[0].Rows.Count > 0) 
                                viewQueriesList.Add("SELECT ROWID UK, t.* FROM " + ViewList + " t");
                        }

                        //Adding Template CUBE Table Query
                        templateTableName = viewName.Replace("CUBE$", "T$") + "_0";
                        // The template query is always appended, so the list is never empty and a
                        // view is always created.
                        viewQueriesList.Add("SELECT ROWID UK, t.* FROM " + templateTableName + " t");

                        Logger.LogToFile(String.Format("Creating synonyms for CUBE TEMPLATE table {0}...", templateTableName));
                        // "SYN_" plus at most 25 characters of the view name keeps the synonym
                        // name within 29 characters.
                        createIndexSql = string.Format("CREATE OR REPLACE PUBLIC SYNONYM SYN_{0} FOR MISRETAIL.{1}", viewName.Substring(0, viewName.Length > 25 ? 25 : viewName.Length), templateTableName);
                        RunLoggedExecuteNonQuery_OLAP(createIndexSql);
                        Logger.LogToFile(String.Format("Created."));

                        if (viewQueriesList.Count > 0)
                        {
                            ViewList = "";
                            foreach (string queryString in viewQueriesList)
                            {
                                // With two queries A and B this builds "A\nUNION ALL\nB\nUNION
                                // ALL\n". TrimEnd removes the last newline, and the Substring
                                // below drops the final UNION ALL, leaving "A\nUNION ALL\nB\n".
                                ViewList = ViewList + queryString + "\nUNION ALL\n";
                            }
                            ViewList = ViewList.TrimEnd('\n');

                            if (ViewList.EndsWith("UNION ALL"))
                            {
                                ViewList = ViewList.Substring(0, ViewList.LastIndexOf("UNION ALL"));
                            }

                            // FORCE creates the view even if a referenced table is missing or
                            // invalid, and every branch exposes ROWID as UK.
                            ViewList = "CREATE OR REPLACE FORCE VIEW " + viewName + " AS " + ViewList;
                            RunLoggedExecuteNonQuery_OLAP(ViewList);
                        }
                    }

                    //Create persisted view (MATERIALIZED VIEW doesn't support PARTITIONS in OLAP so they have to be created as PERSITED views)
                    Logger.LogToFile(String.Format("Rebuilding persisted views..."));
                    // Reads production view definitions named like PV_ and rewrites each as SELECT
                    // * followed by the text from its first "FROM " onward. INSTR is
                    // case-sensitive, so only an upper-case FROM is found.
                    DataSet perstViews = GetDataSet("SELECT VIEW_NAME, 'SELECT * '||SUBSTR(TEXT_VC, INSTR(TEXT_VC, 'FROM ',1)) VIEW_TEXT FROM DBA_VIEWS WHERE VIEW_NAME LIKE 'PV_%'");
                    foreach (DataRow perstViewRow in perstViews.Tables[0].Rows){
                        Logger.LogToFile(String.Format("Rebuilding view " + perstViewRow["VIEW_NAME"].ToString()));
                        ViewList = "CREATE OR REPLACE FORCE VIEW GINVIEW." + perstViewRow["VIEW_NAME"].ToString() + " AS " + perstViewRow["VIEW_TEXT"].ToString();
						// These views are recreated in the GINVIEW schema of production through
						// the local runner, not in OLAP.
						RunLoggedExecuteNonQuery_Local(ViewList);
                    }
                    Logger.LogToFile(String.Format("Rebuilding persisted views completed."));
                }
                Logger.LogToFile(String.Format("Completed rebuilding views in OLAP database."));
            }
            catch (Exception exView)
            {
                Logger.LogError(exView);
                throw new System.Exception("ERROR occured in database view synchronization.\n\n" + exView.Message, exView.InnerException);
            }
            Logger.LogToFile(String.Format("Start rebuilding MASTER views in OLAP database..."));
            try
            {
                //Create master views
                dsMisVersion = GetDataSet("SELECT VIEW_NAME FROM USER_VIEWS WHERE VIEW_NAME LIKE '%MIS$_%'");
                DataSet funViewDS = new DataSet();
                string viewQueryOut = "";
                string viewNameIn = "";
                // View names come from production's USER_VIEWS, and each view's text comes from
                // MIS_FUN_RETURN_VIEW_TEXT in production. The view is then created in OLAP with
                // MIS$_ removed from its name.
                foreach (DataRow rowT in dsMisVersion.Tables[0].Rows)
                {
                    viewNameIn = rowT["VIEW_NAME"].ToString();
                    viewQueryOut = string.Format("SELECT MIS_FUN_RETURN_VIEW_TEXT('{0}') VIEW_TEXT FROM DUAL", viewNameIn);
                    funViewDS = GetDataSet(viewQueryOut);
                    viewQueryOut = funViewDS.Tables[0].Rows[0]["VIEW_TEXT"].ToString();
                    createIndexSql = string.Format("CREATE OR REPLACE FORCE VIEW {0} AS {1}", viewNameIn.Replace("MIS$_", ""), viewQueryOut);
                    RunLoggedExecuteNonQuery_OLAP(createIndexSql);
                }

                

                Logger.LogToFile(String.Format("Rebuilding MASTER views in OLAP database complete."));
            }
            catch (Exception exView)
            {
                Logger.LogError(exView);
                throw new System.Exception("ERROR occured in database view synchronization for MASTER tables.\n\n" + exView.Message, exView.InnerException);
            }

            Logger.LogToFile(String.Format("Start creating MASTER table SYNONYMS in OLAP database..."));

            try
            {
                // Create SYNONYMS for MASTER tables
                dsMisVersion = GetDataSetOLAP("SELECT * FROM USER_TABLES WHERE TABLE_NAME LIKE '%MAS$%'");
                string tableNameIn = "";
                // Iterates OLAP's own tables; each gets a public synonym made of SYN_ plus up to
                // 25 characters of its name, pointing at MISRETAIL.
                foreach (DataRow rowT in dsMisVersion.Tables[0].Rows)
                {
                    tableNameIn = rowT["TABLE_NAME"].ToString();                    
                    Logger.LogToFile(String.Format("Creating synonym for MASTER table {0}...", tableNameIn));
                    createIndexSql = string.Format("CREATE OR REPLACE PUBLIC SYNONYM SYN_{0} FOR MISRETAIL.{1}", tableNameIn.Substring(0, tableNameIn.Length > 25 ? 25 : tableNameIn.Length), tableNameIn);
                    RunLoggedExecuteNonQuery_OLAP(createIndexSql);
                    Logger.LogToFile(String.Format("Created."));
                }

                Logger.LogToFile(String.Format("Rebuilding MASTER table SYNONYMS in OLAP database complete."));
            }
            catch (Exception exView)
            {
                Logger.LogError(exView);
                throw new System.Exception("ERROR occured in MASTER tables SYNONYM creation.\n\n" + exView.Message, exView.InnerException);
            }

            grantSchema = "";
            grantSql = "";

            try{
                Logger.LogToFile(String.Format("Start giving grants to MISRETAIL..."));
                string grantsQuery = "SELECT * FROM OLAP_GRANTS ";
                dsMisVersion = GetDataSet(grantsQuery);

                foreach (DataRow row in dsMisVersion.Tables[0].Rows){
                    // Each row's GRANT_TEXT gets " TO MISRETAIL" appended. grantSql keeps the last
                    // statement built, and the error message shows it.
                    grantSql = row["GRANT_TEXT"].ToString() + " TO MISRETAIL";
                    grantSchema = row["OBJECT_SCHEMA"].ToString();
                    // Only rows whose OBJECT_SCHEMA trims to SYS are run, over the SYSDBA
                    // connection; all other rows are skipped.
                    if (grantSchema.Trim() == "SYS")
                    {
                        RunLoggedExecuteNonQuery_OLAP_SYS(grantSql);
                    }
                }

                Logger.LogToFile(String.Format("Completed giving grants to MISRETAIL."));
            }
            catch (Exception exView)
            {
                Logger.LogError(exView);
                throw new System.Exception("ERROR occured while giving GRANTs to MISRETAIL user.\n\n" + exView.Message + "\n\n" + grantSql, exView.InnerException);
            }

            Logger.LogToFile(String.Format("Updating in OLAP database..."));
            // Written only after every earlier stage has succeeded, this makes later runs see
            // equal versions and stop at the same-version check.
            sql = "UPDATE PACKDEF SET MIS_VERSION = '" + oltp_misVersion + "'";
            RunLoggedExecuteNonQuery_OLAP(sql);
            Logger.LogToFile(String.Format("Version updated in OLAP database."));

            Logger.LogToFile(String.Format("Compiling OLAP schema..."));
            string sqlProceduretoRun = "DB_PRO_COMPILE_MIS_PLSQL";
            // The compile procedure is the last step and has no stage wrapper, so a failure here
            // surfaces as the helper's rethrown exception after the version is already updated.
            RunLoggedExecuteNonQuery_OLAP(sqlProceduretoRun, true);
            Logger.LogToFile(String.Format("Compiling schema completed in OLAP database."));
        }

        /// <summary>
        /// With columns A then B this builds "A, B, "; Trim gives "A, B," and TrimEnd gives "A, B",
        /// so the statement is CREATE INDEX name ON table(A, B) TABLESPACE GINOLAP.
        /// </summary>
        private string BuildIndexDDL(string indexName, string tableName, DataTable indexColumns)
        {
            string ddlString = "";
            string columnText = "";
            foreach (DataRow row in indexColumns.Rows)
            {
                columnText = columnText + row["COLUMN_NAME"].ToString() + ", ";
            }

            columnText = columnText.Trim().TrimEnd(',');
            ddlString = string.Format("CREATE INDEX {0} ON {1}({2}) TABLESPACE GINOLAP", indexName, tableName, columnText);
            return ddlString;
        }

        /// <summary>
        /// Any failure, including an empty Packdef where Rows[0] throws, returns "N.A." instead of
        /// an exception.
        /// </summary>
        public string GetMISVersionFromProductionDB()
        {
            string misVersion = "";
            try
            {
                Logger.LogToFile(String.Format("Getting MISRETAIL version from production database..."));
                string MisVersionQuery = "SELECT * FROM GATEWAY.PACKDEF";
                DataSet dsMisVersion = GetDataSet(MisVersionQuery);

                misVersion = dsMisVersion.Tables[0].Rows[0]["MIS_VERSION"].ToString();

                Logger.LogToFile(String.Format("Production database MIS_VERSION = {0}", misVersion));
            }
            catch (Exception ex)
            {
                misVersion = "N.A.";                
                Logger.LogError(ex);
            }
            return misVersion;
        }
        /// <summary>
        /// Also returns "N.A." when the OLAP connection string is not ready, since the throw from
        /// GetDataSetOLAP is caught here.
        /// </summary>
        public string GetMISVersionFromOLAPDB()
        {
            string misVersion = "";
            try
            {
                Logger.LogToFile(String.Format("Getting MISRETAIL version from OLAP database..."));

                string MisVersionQuery = "SELECT * FROM PACKDEF";
                DataSet dsMisVersion = GetDataSetOLAP(MisVersionQuery);
                misVersion = dsMisVersion.Tables[0].Rows[0]["MIS_VERSION"].ToString();

                Logger.LogToFile(String.Format("Production database MIS_VERSION = {0}", misVersion));

            }
            catch (Exception ex)
            {
                misVersion = "N.A.";                
                Logger.LogError(ex);
            }
            return misVersion;
        }

        private string GetDDLForNewColumnsInTable(string tableName, bool forMasters)
        {
            string newColumnsQuery = "";

            // For cube tables, the template name is mapped back with REPLACE, T$X_0 to MIS_CUBE$X,
            // to find production's columns; for masters, MAS$X maps to MIS_MAS$X.
            if (!forMasters)
                newColumnsQuery = "SELECT REPLACE(TABLE_NAME,'MIS_CUBE$','T$')||'_0' TABLE_NAME, COLUMN_NAME FROM SYS.DBA_TAB_COLUMNS@DB_LINK_TO_OLTP WHERE OWNER = (SELECT DB_USERNAME FROM GATEWAY.INSTALLATION @DB_LINK_TO_OLTP) AND TABLE_NAME = REPLACE(REPLACE('" + tableName + "', 'T$', 'MIS_CUBE$'), '_0') MINUS SELECT TABLE_NAME, COLUMN_NAME FROM DBA_TAB_COLUMNS WHERE TABLE_NAME = '" + tableName + "'";
            else
                newColumnsQuery = "SELECT REPLACE (TABLE_NAME, 'MIS_MAS$', 'MAS$') TABLE_NAME, COLUMN_NAME FROM SYS.DBA_TAB_COLUMNS@DB_LINK_TO_OLTP WHERE OWNER = (SELECT DB_USERNAME FROM GATEWAY.INSTALLATION @DB_LINK_TO_OLTP) AND TABLE_NAME = REPLACE('" + tableName + "', 'MAS$', 'MIS_MAS$') MINUS SELECT TABLE_NAME, COLUMN_NAME FROM DBA_TAB_COLUMNS WHERE TABLE_NAME = '" + tableName + "'";

            DataSet newColumns = GetDataSetOLAP(newColumnsQuery);

            string columnName;
            string columnDDL = "";
            string dataType, dataLength, scale, precision;
            foreach (DataRow colRow in newColumns.Tables[0].Rows)
            {
                // Keeps only rows for the requested OLAP table name.
                if (colRow["TABLE_NAME"].ToString() != tableName)
                    continue;
                columnName = colRow["COLUMN_NAME"].ToString();

                // Each column's type is fetched separately from production through
                // GetColumnDataType, one query per column.
                GetColumnDataType(tableName, columnName, forMasters, out dataType, out dataLength, out precision, out scale);


                // Fragments are joined with a space, and each already ends with a comma, so the
                // caller trims the final comma.
                columnDDL = columnDDL + " " + BuildColumnDDL(tableName, columnName, dataType, dataLength, precision, scale);
            }

            return columnDDL.Trim();

        }
        private string GetDDLForModifiedColumnsInTable(string tableName, bool forMasters)
        {
            string modifiedColumnsQuery = "";

            if (!forMasters)
                modifiedColumnsQuery = "SELECT REPLACE(TABLE_NAME,'MIS_CUBE$','T$')||'_0' TABLE_NAME, COLUMN_NAME, COLUMN_ID, DATA_TYPE, DATA_SCALE, DATA_PRECISION, DATA_LENGTH FROM SYS.DBA_TAB_COLUMNS@DB_LINK_TO_OLTP WHERE OWNER = (SELECT DB_USERNAME FROM GATEWAY.INSTALLATION @DB_LINK_TO_OLTP) AND TABLE_NAME LIKE 'MIS_CUBE$%' MINUS SELECT TABLE_NAME, COLUMN_NAME, COLUMN_ID, DATA_TYPE, DATA_SCALE, DATA_PRECISION, DATA_LENGTH FROM DBA_TAB_COLUMNS WHERE OWNER = 'MISRETAIL' AND SUBSTR(TABLE_NAME,1, 2) = 'T$' AND SUBSTR(TABLE_NAME,-2) = '_0' ";
            else
                modifiedColumnsQuery = "SELECT REPLACE (TABLE_NAME, 'MIS_MAS$', 'MAS$') TABLE_NAME, COLUMN_NAME, COLUMN_ID, DATA_TYPE, DATA_SCALE, DATA_PRECISION, DATA_LENGTH FROM SYS.DBA_TAB_COLUMNS@DB_LINK_TO_OLTP WHERE OWNER = (SELECT DB_USERNAME FROM GATEWAY.INSTALLATION @DB_LINK_TO_OLTP) AND TABLE_NAME LIKE 'MIS_MAS$%' MINUS SELECT TABLE_NAME, COLUMN_NAME, COLUMN_ID, DATA_TYPE, DATA_SCALE, DATA_PRECISION, DATA_LENGTH FROM DBA_TAB_COLUMNS WHERE OWNER = 'MISRETAIL' AND TABLE_NAME LIKE 'MAS$%'";
            
            // The query covers all cube or all master tables, and the loop keeps only the rows for
            // tableName.
            DataSet modifiedColumns = GetDataSetOLAP(modifiedColumnsQuery);

            string columnName;
            string columnDDL = "";
            string dataType, dataLength, scale, precision;
            foreach (DataRow colRow in modifiedColumns.Tables[0].Rows)
            {
                if (colRow["TABLE_NAME"].ToString() != tableName)
                    continue;
                columnName = colRow["COLUMN_NAME"].ToString();

                GetColumnDataType(
                    tableName, columnName, forMasters
                    , out dataType, out dataLength, out precision, out scale);


                columnDDL = columnDDL + " " + BuildColumnDDL(tableName, columnName, dataType, dataLength, precision, scale);
            }

            return columnDDL.Trim();
        }
        /// <summary>
        /// Maps the OLAP name back to the production one. For cube tables, T$ becomes MIS_CUBE$ and
        /// then every "_0" is removed, so T$X_0 becomes MIS_CUBE$X; for masters, MAS$ becomes
        /// MIS_MAS$. Rows[0] below requires the column to exist in production.
        /// </summary>
        private void GetColumnDataType(string tableName, string columnName, bool forMasters, out string dataType, out string dataLength, out string precision, out string scale)
        {
            if (!forMasters)
                tableName = tableName.Replace("T$", "MIS_CUBE$").Replace("_0", "");
            else
                tableName = tableName.Replace("MAS$", "MIS_MAS$");

            // NVL turns a null precision or scale into 0, which BuildColumnDDL reads as "no
            // precision" or "no scale".
            string queryString = "SELECT TABLE_NAME, COLUMN_ID, COLUMN_NAME, NVL(DATA_TYPE,0) DATA_TYPE, NVL(DATA_SCALE,0) DATA_SCALE, NVL(DATA_PRECISION, 0) DATA_PRECISION, DATA_LENGTH FROM SYS.DBA_TAB_COLUMNS@DB_LINK_TO_OLTP WHERE OWNER = (SELECT DB_USERNAME FROM GATEWAY.INSTALLATION @DB_LINK_TO_OLTP) AND TABLE_NAME = '" + tableName + "' AND COLUMN_NAME = '" + columnName + "'";
            DataSet dsColumns = GetDataSetOLAP(queryString);

            dataType = dsColumns.Tables[0].Rows[0]["DATA_TYPE"].ToString();
            dataLength = dsColumns.Tables[0].Rows[0]["DATA_LENGTH"].ToString();
            precision = dsColumns.Tables[0].Rows[0]["DATA_PRECISION"].ToString();
            scale = dsColumns.Tables[0].Rows[0]["DATA_SCALE"].ToString();
        }

        /// <summary>
        /// Turns dictionary rows into a comma-separated column list for CREATE TABLE. The type
        /// tests use Contains, so VARCHAR2, NCHAR and NVARCHAR2 take the CHAR branch with
        /// DATA_LENGTH, while TIMESTAMP, CLOB and other types throw.
        /// </summary>
        private string BuildColumnDDL(string tableName, DataRow[] columnRows)
        {
            string columnsInTableDDL = "";
            List<string> columnsList = new List<string>();

            foreach (DataRow colDetailRow in columnRows)
            {
                if (colDetailRow["DATA_TYPE"].ToString().Contains("NUMBER") || colDetailRow["DATA_TYPE"].ToString().Contains("DECIMAL"))
                {
                    // A precision of "0" comes from NVL on a null precision, so the column is
                    // declared as a bare NUMBER.
                    if (colDetailRow["DATA_PRECISION"].ToString() == "0")
                        columnsList.Add(colDetailRow["COLUMN_NAME"].ToString() + " " + colDetailRow["DATA_TYPE"].ToString());

                    else
                    {
                        // Precision 10 with scale 2 gives "AMOUNT NUMBER (10,2)"; the same
                        // precision with scale 0 gives "AMOUNT NUMBER(10)".
                        if (colDetailRow["DATA_SCALE"].ToString() != "0")
                            columnsList.Add(colDetailRow["COLUMN_NAME"].ToString() + " " + colDetailRow["DATA_TYPE"].ToString() + " (" + colDetailRow["DATA_PRECISION"].ToString() + "," + colDetailRow["DATA_SCALE"].ToString() + ")");
                        else
                            columnsList.Add(colDetailRow["COLUMN_NAME"].ToString() + " " + colDetailRow["DATA_TYPE"].ToString() + "(" + colDetailRow["DATA_PRECISION"].ToString() + ")");
                    }
                }
                else if (colDetailRow["DATA_TYPE"].ToString().Contains("CHAR") || colDetailRow["DATA_TYPE"].ToString().Contains("VARCHAR2"))
                    columnsList.Add(colDetailRow["COLUMN_NAME"].ToString() + " " + colDetailRow["DATA_TYPE"].ToString() + " (" + colDetailRow["DATA_LENGTH"].ToString() + ")");
                else if (colDetailRow["DATA_TYPE"].ToString().Contains("DATE"))
                {
                    columnsList.Add(colDetailRow["COLUMN_NAME"].ToString() + " " + colDetailRow["DATA_TYPE"].ToString());
                }
                else
                {
                    // The message names the table when one is given, so the failing template can
                    // be found in the log.
                    if (!string.IsNullOrEmpty(tableName))
                    {
                        throw new Exception(string.Format("Column data type '{0}' for table '{1}' is not yet supported.", colDetailRow["DATA_TYPE"].ToString(), tableName));
                    }
                    else
                        throw new Exception(string.Format("Column data type '{0}' is not yet supported.", colDetailRow["DATA_TYPE"].ToString()));
                }

            }
            // Fragments are joined with commas, and the last comma is removed below, so the result
            // has none at its end.
            foreach (string colCreateDDL in columnsList)
            {
                columnsInTableDDL = columnsInTableDDL + colCreateDDL + ",";
            }

            columnsInTableDDL = columnsInTableDDL.TrimEnd(',');

            return columnsInTableDDL.Trim();
        }

        /// <summary>
        /// Single-column version with the same type rules. Every successful result ends with a
        /// comma, because Trim only removes the trailing space; for example, "B VARCHAR2 (20),".
        /// Callers concatenate these fragments and trim the final comma.
        /// </summary>
        private string BuildColumnDDL(string tableName, string columnName, string dataType, string dataLength, string precision, string scale)
        {
            string ddlString = "";

            if (dataType.Contains("NUMBER") || dataType.Contains("DECIMAL"))
            {
                // A precision of "0" means none was recorded, so NUMBER is written without a size.
                if (precision == "0")
                    ddlString = ddlString + columnName + " " + dataType + ",";
                else
                {
                    if (scale != "0")
                        ddlString = ddlString + columnName + " " + dataType + " (" + precision + "," + scale + "), ";
                    else
                        ddlString = ddlString + columnName + " " + dataType + " (" + precision + "), ";
                }
            }
            else if (dataType.Contains("CHAR") || dataType.Contains("VARCHAR2"))
                ddlString = ddlString + columnName + " " + dataType + " (" + dataLength + "), ";
            else if (dataType.Contains("DATE"))
            {
                ddlString = ddlString + columnName + " " + dataType + ",";
            }
            else
            {
                // Unsupported types stop the whole ADD or MODIFY statement for this table.
                if (!string.IsNullOrEmpty(tableName))
                {
                    throw new Exception(string.Format("Column data type '{0}' for table '{1}' is not yet supported.", dataType, tableName));
                }
                else
                    throw new Exception(string.Format("Column data type '{0}' is not yet supported.", dataType));
            }

            return ddlString.Trim();
        }               

        /// <summary>
        /// Position substitution: each character is looked up in the first set and replaced by the
        /// character at the same index in the second. Characters not in the first set are dropped,
        /// so the output can be shorter than the input. IndexOf takes the first position of a
        /// character that occurs more than once.
        /// </summary>
        public string Encrypt(string stringToEncrypt)
        {
            int myPos = 0;
            int myMax = 0;
            int tmpPos = -1;
            string inChar = "";
            string encryptedString = "";
            string aACharSet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqr(stuvwxyz1234567890`~!@#$%^&*_+|-)=\\{}[]:\"\";<>?,./";
            string aAReplaceSet = "zxcvbn?><m}{poiuqwerty\":lkjhasdfg~!@#$%^&|+_*)ASDFGH;LKJ\\=-09876`1234(5QWERTYU][POI/.,MNBZXCV";

            myMax = stringToEncrypt.Length;
            for (myPos = 0; myPos < myMax; myPos++)
            {
                // walk the plaintext string in order to get each byte of data
                // retrieve the next data element from the string
                inChar = stringToEncrypt.Substring(myPos, 1);

                // return the position of the byte in the character set
                tmpPos = aACharSet.IndexOf(inChar);
                if (tmpPos >= 0)
                {
                    // now just retrive the matching byte from the replaceset
                    // and add it to the encrypted string
                    encryptedString += aAReplaceSet.Substring(tmpPos, 1);
                }

            }
            // return the encrypted text
            return encryptedString;
        }
        /// <summary>
        /// Inverse of Encrypt: each character is looked up in the replacement set and replaced by
        /// the character at the same index in the first set. Characters not found are dropped, and
        /// an input made only of such characters gives an empty string.
        /// </summary>
        public string Decrypt(string stringToDecrypt)
        {
            int myPos = 0;
            int myMax = 0;
            int tmpPos = -1;
            string inChar = "";
            string decryptedString = "";
            string aACharSet = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqr(stuvwxyz1234567890`~!@#$%^&*_+|-)=\\{}[]:\"\";<>?,./";
            string aAReplaceSet = "zxcvbn?><m}{poiuqwerty\":lkjhasdfg~!@#$%^&|+_*)ASDFGH;LKJ\\=-09876`1234(5QWERTYU][POI/.,MNBZXCV";


            myMax = stringToDecrypt.Length;
            for (myPos = 0; myPos < myMax; myPos++)
            {
                // walk the ciphertext string in order to get each byte of data
                // retrieve the next data element from the string
                inChar = stringToDecrypt.Substring(myPos, 1);

                // return the position of the byte in the replace set
                tmpPos = aAReplaceSet.IndexOf(inChar);
                if (tmpPos >= 0)
                {
                    // now just retrive the matching byte from the plaintext set
                    // and add it to the decrypted string
                    decryptedString += aACharSet.Substring(tmpPos, 1);
                }

            }
            // An empty result is what ResolveMISConnection and the sync treat as "password could
            // not be retrieved".
            return decryptedString;
        }
    }
}
