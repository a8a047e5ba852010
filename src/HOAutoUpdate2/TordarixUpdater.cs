/*
 * Drives the update tool's main window. The constructor makes sure the AWS support assemblies are
 * present, downloading and unzipping them if they are not. It then picks a download mirror from
 * configuration, creates the working data tables and shows the configured paths. It refreshes
 * versions, services and processes, shows the Oracle host and service name, and opens the database
 * or software tab depending on the version check. Helper methods start, stop and list Windows
 * services and running processes, list connected Oracle sessions, convert versions between dotted
 * and nine-digit padded form, and mark grid rows up to a version. Patch scripts run through
 * SQL*Plus, and success is judged by reading the database version back afterwards.
 * UpdateSWUpdateHistory reads license data from the Oracle pack table and reports a padded version
 * to a SQL Server stored procedure.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using Microsoft.Win32;
using HOAutoUpdate2.Oracle;
using Oracle.ManagedDataAccess.Client;

namespace HOAutoUpdate2 {
    /// <summary>
    /// Main UI class for HO AutoUpdate tool.
    /// </summary>
    public partial class TordarixUpdater : XtraForm {
        /// <summary>
        /// Message shown when the user is trying to start an update while an update is already in progress.
        /// </summary>
        private const string BUSYMESSAGE = "AutoUpdate is busy. Please wait for the current operation to finish.";
        /// <summary>
        /// Name of the scheduler windows service.
        /// </summary>
        private const string SCHEDULER_SERVICE_NAME = "TORDARIXSchedulerService";
        /// <summary>
        /// Stores the host being used to get the downloads from.
        /// </summary>
        DownloaderBase _downloader = null;
        /// <summary>
        /// Data access object for Oracle DB.
        /// </summary>
        private HOAutoUpdateDataAccess _DAL;
        /// <summary>
        /// Version manager object.
        /// </summary>
        private VersionManager _versionManager;
        /// <summary>
        /// Data table containing the available database updates.
        /// </summary>
        private AutoUpdateCollection.UpdateListDataTable _availableDBUpdates;
        /// <summary>
        /// Data table containing the available third party updates.
        /// </summary>
        private AutoUpdateCollection.ThirdPartyFileListDataTable _availableThirdPartyUpdates;
        /// <summary>
        /// Stores the update count.
        /// </summary>
        private int _selectedUpdateCount;
        /// <summary>
        /// Parent code path
        /// </summary>
        private string _parentCP;
        /// <summary>
        /// Data version.
        /// </summary>
        private string _dataVersion;
        /// <summary>
        /// Software version.
        /// </summary>
        private string _swVersion;
        /// <summary>
        /// Local code path.
        /// </summary>
        private string _localCP;
        /// <summary>
        /// Web code path.
        /// </summary>
        private string _webCP;
        /// <summary>
        /// Version number of MIS Production database.
        /// </summary>
        private string _misVersionProductionDB;

        private string _misVersionOLAPDB;
        /// <summary>
        /// Boolean variable stating whether the software version and database version do not match.
        /// </summary>
        private bool _sw_db_Mismatch;
        /// <summary>
        /// Stores the last call of the download method.
        /// </summary>
        private DownloadCaller _currentDownloadCaller;
        /// <summary>
        /// Flag for whether update is in progress.
        /// </summary>
        private bool _updateInProgress;
        /// <summary>
        /// Flag for whether the application is restarting.
        /// </summary>
        private bool _applicationIsRestarting = false;
        /// <summary>
        /// Stores the old web CP.
        /// </summary>
        private string _oldWebCP = "";
        /// <summary>
        /// Stores the path of the current directory.
        /// </summary>
        private string _applicationPath;
        /// <summary>
        /// Stores the path where the contents are to be unzipped.
        /// </summary>
        private string _tempPath;
        /// <summary>
        /// Stores the count of updates that have been applied.
        /// </summary>
        private int _appliedUpdatesCount = 0;
        /// <summary>
        /// Stores whether AutoUpdate is busy.
        /// </summary>
        private bool _autoUpdateIsBusy;
        /// <summary>
        /// List containing vendor locked version numbers.
        /// </summary>
        private List<string> _vendorLockedVersion;
        /// <summary>
        /// Data table containing services related to TORDARIX.
        /// </summary>
        private AutoUpdateCollection.ServicesDataTable _services;
        private string _shareName = string.Empty;
        private string _sharedPath = string.Empty;
        /// <summary>
        /// Flag for whether the remotely accessible folder share has been terminated.
        /// </summary>
        private bool _isFolderShareRemoved;
        /// <summary>
        /// Expiry date for license, same as support expiry.
        /// </summary>
        private DateTime? _licenseExpiryDate = null;
        /// <summary>
        /// Gets set to true if all updates are marked as applied in this machine.
        /// </summary>
        private bool _isAllUpdatesApplied;
        /// <summary>
        /// Number of grace days since expiry.
        /// </summary>
        private int _expiryDateGracePeriod = 0;
        /// <summary>
        /// Data table containing running processes.
        /// </summary>
        private AutoUpdateCollection.RunningProcessesDataTable _runningProcesses;
        /// <summary>
        /// Flag for perpetual license.
        /// </summary>
        private bool _isPerpetualLicense = false;
        /// <summary>
        /// Server today's date.
        /// </summary>
        public DateTime _inputDate = DateTime.Now;
        private bool _licenseCheckDone = false;
        private List<string> preReqCheckerList;
        /// <summary>
        /// Read in the constructor while choosing the mirror: when true, an empty FTPSource setting
        /// falls back to MIRROR3 instead of MIRROR2.
        /// </summary>
        private bool _awsDownload = false;
        private string _swSerial = string.Empty;
        /// <summary>
        /// Designer-created bindings and controls, instantiated by InitializeComponent;
        /// grdProcesses and dtServices are given the tables filled by GetRunningProcesses and
        /// GetServices.
        /// </summary>
        private BindingSource bsThirdPartyFileList;
        private BindingSource bsUpdates;
        private Label label2;
        private Panel pnlTop;
        private Panel pnlBottom;
        private Panel pnlMiddle;
        private TabControl tabControl1;
        private TabPage tpUpdateDatabase;
        private Panel pnlSystemBusy;
        private Label label16;
        private Label lblSystemBusy;
        private DataGridView dgvUpdates;
        private TabPage tpUpdateSoftware;
        private Label lblUpdateSWNote;
        private Label lblUpdateSWNotification;
        private ProgressBar pgrApplySW;
        private Label lblApplySW;
        private ProgressBar pgrDownloadSW;
        private Label lblDownloadSW;
        private PictureBox pictInfo;
        private PictureBox pictExclamation;
        private TabPage tpDownloadDependency;
        private DataGridView dgvTP;
        private ProgressBar pgrApplyTP;
        private Label lblApplyTP;
        private ProgressBar pgrDownloadTP;
        private Label lblDownloadTP;
        private TabPage tabTools;
        private Label lblDatabase;
        private Label label37;
        private Label label36;
        private NumericUpDown nudTimeout;
        private Label label32;
        private Label lblSQLPlusAccessibleStatus;
        private Button btnScriptRunOutputPath;
        private TextBox txtScriptRunOutputPath;
        private TextBox txtTPUpdatePath;
        private TextBox txtSWUpdatePath;
        private TextBox txtDBUpdatePath;
        private Label label26;
        private RadioButton rbtnFTPIniFile;
        private Label label24;
        private RadioButton rbtnFTPMirror2;
        private RadioButton rbtnFTPMirror1;
        private Label label23;
        private Label lblCurrentFTPHostInUse;
        private Label label20;
        private Button btnTPUpdatePath;
        private Button btnSWUpdatePath;
        private Button btnDBUpdatePath;
        private Label label18;
        private Label label17;
        private Label label15;
        private Label lblAutoUpdate2Version;
        private LinkLabel lnkCheckNewAutoUpdate;
        private TabPage tabCustomPatch;
        private Button btnCustomPatchBrowse;
        private TextBox txtCustomPatch;
        private Label label7;
        private DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn1;
        private BindingSource servicesDataTableBindingSource;
        private DataGridViewTextBoxColumn serviceNameDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn displayNameDataGridViewTextBoxColumn;
        private Panel panel1;
        private Button btnClose;
        private Label lblCP;
        private Label label1;
        private Label lblCurrentDBVersion;
        private Label lblCurrentSWVersion;
        private Label label52;
        private Label label51;
        private BindingSource runningProcessBindingSource;
        private TabPage tabServices;
        private CheckBox chkSelectAll;
        private Label label3;
        private DataGridView grdProcesses;
        private DataGridView dtServices;
        private Label lblSharedModeNonActive;
        private LinkLabel lnkStopService;
        private LinkLabel lnkStartService;
        private LinkLabel lnkKillProcess;
        private LinkLabel lnkCreateFolderShare;
        private LinkLabel lnkRemoveFolderShare;
        private Label label11;
        private DataGridViewCheckBoxColumn collSelect;
        private DataGridViewTextBoxColumn colVersion;
        private DataGridViewTextBoxColumn colCP;
        private DataGridViewTextBoxColumn releaseDateDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn webCPDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn colStatus;
        private DataGridViewCheckBoxColumn selectedDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn statusDataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn processIdDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn processNameDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn processNameDisplayDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn userDataGridViewTextBoxColumn;
        private GroupBox groupBox1;
        private MemoEdit lblSharedModeActive;
        private Label lblSharePath;
        private DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn lastModifiedOnDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn sizeDisplayDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn statusDataGridViewTextBoxColumn;
        private RadioButton rbtnFTPMirror3;
        private Label lblSW_xOfy_Text;
        private Label lblTP_xOfy_Text;
        private Panel pnlRight;
        private Panel pnlDBUpdateDescription;
        private Panel pnlApplyPatch;
        private CheckBox chkTPFiles;
        private Label lblApplicableTPUpdateCount;
        private Label label6;
        private Button btnCheckTPUpdates;
        private Button btnDownloadTP;
        private Label label9;
        private Label label13;
        private Label lblAppliedUpdateCount;
        private Label label21;
        private Label lblApplicableUpdateCount;
        private Button btnApplyDBUpdates;
        private Label label19;
        private Button btnShowAvailableUpdates;
        private Label label5;
        private Label label10;
        private Panel pnlServices;
        private Button btnRefreshAll;
        private Label label40;
        private Label label41;
        private Panel pnlCustomPatches;
        private Button btnApplyCustomPatch;
        private Label label31;
        private Label label8;
        private Panel pnlSWUpdateDescription;
        private Button btnDownloadSW;
        private Label label38;
        private Label label39;
        private Panel pnlToolsDescription;
        private Label label22;
        private Label label25;
        private Label label4;
        private Label lblSwSerial;
        private Label label12;
        private Label lblMISOLAPVersion;
        private Label label29;
        private Label lblOLAPUpdateDisplay;
        private Button btnOLAPDBUpdate;
        /// <summary>
        /// Container for designer components, created and populated by InitializeComponent.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// C'tor of the Tordarix updater class to initialize custom components in the UI.
        /// </summary>
        public TordarixUpdater() {
            // Must run first, because every later step sets Checked or Text on controls that only
            // exist after this call.
            InitializeComponent();
            Logger.LogToFile("UI loading started...");
            // Created before RefreshVersions and the other refresh calls below, so later steps in
            // this constructor can query the database through it.
            _DAL = new HOAutoUpdateDataAccess();
            preReqCheckerList = new List<string>();
            preReqCheckerList.Add("011136002");
            // Starts empty.
            _vendorLockedVersion = new List<string>();

            #region AWS Setup
            // The same file name appears in the manual download message shown if the download
            // fails.
            string downloadFileName = "AutoUpdate_AWSDLL.zip";
            string awsDownloadLocal = Path.Combine(AppContext.ApplicationTempPath, "AutoUpdate_AWSDLL.zip");

            // The download runs if either of the two AWS SDK assemblies is missing from the
            // application folder; with both present the whole block is skipped.
            if (!File.Exists(Path.Combine(AppContext.ApplicationPath, "AWSSDK.Core.dll")) || !File.Exists(Path.Combine(AppContext.ApplicationPath, "AWSSDK.S3.dll"))) {
                MessageBox.Show("AWS support files are not found in local installation.\n\nAutoUpdate will attempt to download the files now. Please be patient.", "AutoUpdate", MessageBoxButtons.OK, MessageBoxIcon.Information);
                // Built with empty user and password strings; the response and action timeouts set
                // next are 120 and 300.
                DownloaderHTTP downloaderAWS = new DownloaderHTTP(@"https://support.vendor.example/downloads/current/", "", "");
                downloaderAWS.ResponseTimeout = 120;
                downloaderAWS.ActionTimeout = 300;
                try {
                    downloaderAWS.Download(downloadFileName, awsDownloadLocal, false);
                    // Extracts into the same application folder the check above looks in, and
                    // overwrites silently, so a copy of only one of the two assemblies is replaced
                    // as well.
                    Unzip(awsDownloadLocal, AppContext.ApplicationPath, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                    // Mirror 3 is selected only after a successful download and unzip; the mirror
                    // selection below can still check another radio button.
                    rbtnFTPMirror3.Checked = true;
                }
                catch (Exception) {
                    // The format string has no placeholders, so string.Format returns the message
                    // unchanged.
                    string message = string.Format("Could not download AWS support files. Cannot use Mirror 3.\n\nPlease download the file manually from following locations, unzip to application location (\\Shared folder) and then restart AutoUpdate.\n\nhttps://support.vendor.example/downloads/current/AutoUpdate_AWSDLL.zip\n\nClick CTRL+C to copy this message and paste into Notepad to copy the locations.", "");
                    Program.ShowMessage(message, MessageBoxIcon.Warning);
                }
            }
            #endregion

            // Stays empty when the else branch runs, and is logged as such at the end of the
            // constructor.
            string downloadMirror = "";
            // Example: FTPSource present but empty with _awsDownload false gives MIRROR2; with
            // _awsDownload true it gives MIRROR3.
            if (AppContext.CurrentConfiguration.AppSettings.Settings.AllKeys.Contains("FTPSource") || this._awsDownload) {
                downloadMirror = AppContext.CurrentConfiguration.AppSettings.Settings["FTPSource"].Value;
                if (string.IsNullOrEmpty(downloadMirror)) {
                    downloadMirror = this._awsDownload ? "MIRROR3" : "MIRROR2";
                }
                // A value matching none of the four names checks no button here, leaving whatever
                // the AWS step selected.
                if (downloadMirror == "MIRROR1") {
                    this.rbtnFTPMirror1.Checked = true;
                }
                else if (downloadMirror == "MIRROR2") {
                    this.rbtnFTPMirror2.Checked = true;
                }
                else if (downloadMirror == "MIRROR3") {
                    this.rbtnFTPMirror3.Checked = true;
                }
                else if (downloadMirror == "INIFILE") {
                    this.rbtnFTPIniFile.Checked = true;
                }
            }
            else {
                // Without an FTPSource key Mirror 2 is checked, even if the AWS step above had
                // checked Mirror 3.
                rbtnFTPMirror2.Checked = true;
            }
            // The tables are created empty here, before the refresh calls below use them.
            _versionManager = new VersionManager();
            _availableDBUpdates = new AutoUpdateCollection.UpdateListDataTable();
            _availableThirdPartyUpdates = new AutoUpdateCollection.ThirdPartyFileListDataTable();
            _services = new AutoUpdateCollection.ServicesDataTable();
            _runningProcesses = new AutoUpdateCollection.RunningProcessesDataTable();
            // Shows the configured download and script-output folders in the Tools tab text boxes.
            txtDBUpdatePath.Text = AppContext.DownloadedDBUpdatesPath;
            txtSWUpdatePath.Text = AppContext.DownloadedSWUpdatesPath;
            txtTPUpdatePath.Text = AppContext.DownloadedThirdPartyAssembliesPathLoose;
            txtScriptRunOutputPath.Text = AppContext.ScriptRunOutputPath;
            lblCurrentFTPHostInUse.Text = _downloader.HostInUse;
            // Shows "Yes" or "No" depending on whether IsSQLPlusAccessible returns true.
            lblSQLPlusAccessibleStatus.Text = IsSQLPlusAccessible() ? "Yes" : "No";

            Logger.LogToFile("Refreshing versions...");
            // Runs before the reads of _localCP, _dataVersion, _swVersion and _sw_db_Mismatch
            // further down.
            RefreshVersions(false);
            Logger.LogToFile("Refreshing services and processes...");
            RefreshServicesAndProcesses();

            lblCP.Text = _localCP;
            Logger.LogToFile("Checking connected database...");
            try {
                // Example: a DataSource of
                // (DESCRIPTION=(ADDRESS=(PROTOCOL=TCP)(HOST=db01)(PORT=1521))(CONNECT_DATA=(SERVICE_NAME=orcl)))
                // gives server "db01" and instance "orcl", so the label reads "db01 ; orcl".
                OracleConnectionStringBuilder connStrBuilder = new OracleConnectionStringBuilder(AppContext.ConnectionString);
                string dataSource = connStrBuilder.DataSource;
                string hostPart = dataSource.Remove(0, dataSource.IndexOf("HOST=") + 5);
                // Everything from the first ')' after the host name is removed; if there is no
                // ')', Remove receives -1 and throws, and the catch logs instead of setting the
                // label.
                string server = hostPart.Remove(hostPart.IndexOf(")"));
                // Keeps the text after "SERVICE_NAME=" and trims all trailing ')' characters, e.g.
                // "orcl)))" becomes "orcl".
                string instance = hostPart.Remove(0, hostPart.IndexOf("SERVICE_NAME=") + 13).TrimEnd(')');
                this.lblDatabase.Text = server + " ; " + instance;
            }
            catch {
                Logger.LogToFile("Connection string cannot be formatted.");
            }

            Logger.LogToFile("Loading FTP connection timeout...");
            // Without an AutoUpdateTimeout key the timeout defaults to 600.
            if (AppContext.AppSettings.Settings.AllKeys.Contains("AutoUpdateTimeout"))
                nudTimeout.Value = Convert.ToInt32(AppContext.AppSettings.Settings["AutoUpdateTimeout"].Value);
            else
                nudTimeout.Value = 600;
            // The action timeout and the response timeout both take the same spinner value.
            _downloader.ActionTimeout = Convert.ToInt32(nudTimeout.Value);
            _downloader.ResponseTimeout = Convert.ToInt32(nudTimeout.Value);

            Logger.LogToFile("Creating temporary path...");
            _applicationPath = AppContext.ApplicationPath;
            // Only composes the path Temp\ServerUpdate under the application folder; no directory
            // is created here.
            _tempPath = Path.Combine(_applicationPath, @"Temp\ServerUpdate");
            Logger.LogToFile("Temporary path: " + _tempPath);

            // The literal 1.5 is formatted with the current culture, so it shows as "1,5" under a
            // comma-decimal culture.
            lblAutoUpdate2Version.Text = 1.5m.ToString();
            this.MaximizeBox = false;

            Logger.LogToFile("Checking SW and DB version mismatch...");
            // Both operands are nine-digit padded strings, so the string order matches the numeric
            // order. Example: data version "11.140.0" pads to "011140000", which is greater than
            // "011136002", so tab 1 (software) opens. Otherwise tab 0 (database) opens.
            if (_sw_db_Mismatch) {
                if (string.Compare(GetPaddedVersion(_dataVersion), _swVersion) > 0)
                    ShowTab(1);//open update software tab
                else
                    ShowTab(0);//open update database tab
            }
            else {
                ShowTab(0);//open update database tab
            }

            // The data version is logged as stored, and the software version is unpadded so both
            // use the same dotted form.
            Logger.LogToFile($"DBVersion: {_dataVersion}");
            Logger.LogToFile($"SWVersion: {GetUnpaddedVersion(_swVersion)}");
            Logger.LogToFile($"Mirror in use: {downloadMirror}");
            Logger.LogToFile("UI loaded.");
            Logger.LogToFile("");
            Logger.LogToFile("");
        }


        /// <summary>
        /// Gets the connection string of TORDARIX Metadata Database.
        /// </summary>
        /// <returns>Returns the connection string of TORDARIX Metadata Database</returns>
        public string ConnectionString() {
            // Builds a SQL Server connection string with a fixed server, catalog and login;
            // ConnectTimeout is in seconds, so opening waits up to 1000 seconds.
            SqlConnectionStringBuilder sqlConString = new SqlConnectionStringBuilder();
            sqlConString.DataSource = @"license.vendor.example,51433";
            sqlConString.UserID = @"<LICENSE_DB_USER>";
            sqlConString.Password = @"<LICENSE_DB_PASSWORD>";
            sqlConString.InitialCatalog = @"licmgmt";
            sqlConString.ConnectTimeout = 1000;
            return sqlConString.ConnectionString;
        }

        /// <summary>
        /// Updates the SW version in the TORDARIX web portal's database.
        /// </summary>
        /// <param name="paddedversion">Padded version number</param>
        public void UpdateSWUpdateHistory(string paddedversion) {
            // Any exception not handled by the inner try ends here without a log entry, so callers
            // never see a failure from this method.
            try {
                string _licensedata = "";
                Logger.LogToFile("Retrieving pack data...");
                // Reads every row of the pack table, but only the first row is used.
                String lstOfPacks = "SELECT * FROM GATEWAY.PACKDEF";
                DataSet dsPacks = this._DAL.GetDataSet(lstOfPacks);
                if (dsPacks.Tables.Count > 0) {
                    if (dsPacks.Tables[0].Rows.Count > 0) {
                        // A database NULL is DBNull.Value, which is not null, so the test passes;
                        // Convert.ToString then turns it into an empty string, which the check
                        // below treats as missing data.
                        string LICENSEDATA = dsPacks.Tables[0].Rows[0]["SW_LICENSEDATA"] != null ? Convert.ToString(dsPacks.Tables[0].Rows[0]["SW_LICENSEDATA"]) : "";
                        _licensedata = LICENSEDATA;
                        string installDate = dsPacks.Tables[0].Rows[0]["SW_INSTALLDATE"] != null ? Convert.ToString(dsPacks.Tables[0].Rows[0]["SW_INSTALLDATE"]) : "";
                        string swSerialNo = dsPacks.Tables[0].Rows[0]["SW_SERIAL"] != null ? Convert.ToString(dsPacks.Tables[0].Rows[0]["SW_SERIAL"]).ToUpper() : "";
                        string dbVersion = dsPacks.Tables[0].Rows[0]["DB_VERSION"] != null ? Convert.ToString(dsPacks.Tables[0].Rows[0]["DB_VERSION"]).ToUpper() : "";
                    }
                }
                // No table, no rows or an empty license column all end here, before the remote
                // database is contacted.
                if (string.IsNullOrEmpty(_licensedata)) {
                    Logger.LogToFile("ERROR occurred while updating version in TORDARIX portal...");
                    Logger.LogToFile("Could not read license data from database...");
                    return;//connection cannot be established
                }
                LicenseReader _lc = new LicenseReader();
                // Any result other than StatusOk stops the update, because the serial and machine
                // id below come from the parsed license.
                if (_lc.Read(_licensedata) != LicenseReader.ErrCode.StatusOk) {
                    Logger.LogToFile("ERROR occurred while updating version in TORDARIX portal...");
                    Logger.LogToFile("Could not parse license data from database...");
                    return;
                }
                Logger.LogToFile("TORDARIX portal is getting updated with database version...");
                string _connString = ConnectionString();
                string retVal = string.Empty;
                SqlConnection conne = null;
                try {
                    conne = new SqlConnection(_connString);
                    // The stored procedure receives the license's product serial, its machine id
                    // and the padded version given by the caller, e.g. "011140000".
                    SqlCommand cmd = new SqlCommand("spInsSWUpdateLog", conne);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.Add("@SerialNumber", SqlDbType.VarChar).Value = _lc.ProductSerial;
                    cmd.Parameters.Add("@MachineKey", SqlDbType.VarChar).Value = _lc.MachineID;
                    cmd.Parameters.Add("@UpdatedVersion", SqlDbType.VarChar).Value = paddedversion;
                    conne.Open();
                    cmd.ExecuteNonQuery();
                    Logger.LogToFile("TORDARIX portal is updated successfully with database version.");
                }
                catch (Exception ex) {
                    Logger.LogToFile("ERROR occurred while updating version in TORDARIX portal...");
                    Logger.LogError(ex);
                }
                finally {
                    conne.Close();
                }
            }
            catch (Exception) {
            }
        }

        /// <summary>
        /// Loads running processes in the grid.
        /// </summary>
        private void GetRunningProcesses() {
            // IndentLevel is raised inside try and lowered in finally, so log indentation stays
            // balanced even when an exception escapes; the other helpers use the same pattern.
            try {
                Logger.IndentLevel++;
                Logger.LogToFile("Loading running processes...");
                // Cleared first so processes that have ended since the last refresh disappear from
                // the grid.
                _runningProcesses.Clear();
                var runningProcesses = DependentProcessManager.RunningProcesses();
                // With ProcessId as primary key, Merge updates a row with the same id instead of
                // adding a duplicate.
                _runningProcesses.PrimaryKey = new DataColumn[] { _runningProcesses.ProcessIdColumn };
                _runningProcesses.Merge(runningProcesses);
                grdProcesses.DataSource = _runningProcesses;
                Logger.LogToFile("Running processes loaded.");
            }
            finally {
                Logger.IndentLevel--;
            }
        }

        /// <summary>
        /// Starts a service installed in this machine.
        /// </summary>
        /// <param name="serviceName">Service name to be started</param>
        /// <returns>Returns true if the service was successfully started and visibible in services</returns>
        private bool StartService(string serviceName) {
            // A name with no installed service makes reading Status throw
            // InvalidOperationException, which propagates to the caller.
            try {
                Logger.IndentLevel++;
                ServiceController serviceController = new ServiceController(serviceName);
                // Any state other than Running (Stopped, Paused or pending) leads to Start.
                if (serviceController.Status != ServiceControllerStatus.Running) {
                    serviceController.Start();
                    TimeSpan timeout = new TimeSpan(0, 0, 30);
                    // When the service does not reach Running within 30 seconds, WaitForStatus
                    // throws System.ServiceProcess.TimeoutException, which propagates to the
                    // caller.
                    serviceController.WaitForStatus(ServiceControllerStatus.Running, timeout);
                    if (serviceController.Status != ServiceControllerStatus.Running) {
                        Logger.LogToFile($"Service {serviceName} could not be started in 30 seconds.");
                        return false;
                    }
                }
                // An already running service returns true without being touched.
                return true;
            }
            finally {
                Logger.IndentLevel--;
            }
        }

        /// <summary>
        /// Stops a service installed in this machine.
        /// </summary>
        /// <param name="serviceName">Service name to be stopped</param>
        /// <returns>Returns true if the service was successfully stopped and is now inactive</returns>
        private bool StopService(string serviceName) {
            try {
                Logger.IndentLevel++;
                ServiceController serviceController = new ServiceController(serviceName);
                // Only a Running service is stopped; a Paused or pending service returns true
                // without any Stop call.
                if (serviceController.Status == ServiceControllerStatus.Running) {
                    serviceController.Stop();
                    TimeSpan timeout = new TimeSpan(0, 0, 30);
                    // When the service does not reach Stopped within 30 seconds, WaitForStatus
                    // throws System.ServiceProcess.TimeoutException, which propagates to the
                    // caller.
                    serviceController.WaitForStatus(ServiceControllerStatus.Stopped, timeout);
                    if (serviceController.Status != ServiceControllerStatus.Stopped) {
                        Logger.LogToFile($"Service {serviceName} could not be stopped in 30 seconds.");
                        return false;
                    }
                }
                return true;
            }
            finally {
                Logger.IndentLevel--;
            }
        }

        /// <summary>
        /// Loads the TORDARIX windows services present in this machine.
        /// </summary>
        private void GetServices() {
            try {
                Logger.IndentLevel++;
                Logger.LogToFile("Loading TORDARIX windows services...");
                // Every installed service is examined; the table is cleared after the list is
                // fetched, so no earlier row remains.
                ServiceController[] services = ServiceController.GetServices();
                _services.Clear();
                string path = "";
                foreach (ServiceController service in services) {
                    path = GetImagePath(service.ServiceName);
                    // Keeps the folder with its trailing separator. Example: "C:\App\Svc.exe"
                    // becomes "C:\App\". A path with no separator becomes an empty string.
                    path = path.Substring(0, path.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    // The folder must equal ApplicationPath exactly, with the same case and
                    // trailing separator; W3SVC is listed no matter where its image lives.
                    if (string.Compare(AppContext.ApplicationPath, path) == 0 || service.ServiceName.ToUpper() == "W3SVC") {
                        AutoUpdateCollection.ServicesRow svcrow = _services.NewServicesRow();
                        // Rows start unselected; a status other than Running or Stopped leaves
                        // Status unset.
                        svcrow.Selected = 0;
                        svcrow.ServiceName = service.ServiceName;
                        svcrow.DisplayName = service.DisplayName;
                        if (service.Status == ServiceControllerStatus.Running)
                            svcrow.Status = "Running";
                        else if (service.Status == ServiceControllerStatus.Stopped)
                            svcrow.Status = "Stopped";
                        _services.AddServicesRow(svcrow);
                    }
                }
                Logger.LogToFile("Services loaded.");
            }
            finally {
                Logger.IndentLevel--;
            }
            // Binding happens after the finally block, so log indentation is already restored.
            this.dtServices.DataSource = _services;
        }

        /// <summary>
        /// Checks whether a service is installed on this machine.
        /// </summary>
        /// <param name="serviceName">Name of the service</param>
        /// <returns>Returns true if the service is installed on this machine</returns>
        private bool IsServiceInstalled(string serviceName) {
            // Names are compared with ordinal, case-sensitive equality; the loop keeps going after
            // a match, which does not change the result.
            bool installed = false;
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController service in services) {
                if (service.ServiceName == serviceName)
                    installed = true;
            }
            return installed;
        }

        /// <summary>
        /// Gets the list of connected users and application from the database.
        /// </summary>
        /// <returns>Returns data table containing the information about connected users and applications.</returns>
        private DataTable GetConnectedUsersAndApplications() {
            bool usersAreConnected = false;
            bool applicationsAreConnected = false;
            try {
                Logger.IndentLevel++;
                Logger.LogToFile($"Getting connected users and applications...");
                // Matches sessions whose MODULE, upper-cased and cut to its first eight
                // characters, starts with the literal prefix.
                string connectedUsersAndAppsQuery = "SELECT * FROM V$SESSION WHERE UPPER(SUBSTR(MODULE,1,8)) LIKE 'TORDARIX%'";
                Logger.LogToFile($"Query of connected users and applications...");
                Logger.LogToFile($"{connectedUsersAndAppsQuery}");
                DataSet dsConnectedUsersAndApps = _DAL.GetDataSet(connectedUsersAndAppsQuery);
                Process currentProcess = Process.GetCurrentProcess();
                int processId = currentProcess.Id;
                // Splits sessions by the Machine column into those from other computers and those
                // from this one; only the counts are used, for logging and the flags.
                DataRow[] usersConnectedElsewhere = dsConnectedUsersAndApps.Tables[0].Select("Machine <> '" + Environment.MachineName + "'");
                DataRow[] applicationsConnectedInThisMachine = dsConnectedUsersAndApps.Tables[0].Select("Machine = '" + Environment.MachineName + "'");
                if (usersConnectedElsewhere.Length > 0) {
                    Logger.LogToFile($"{usersConnectedElsewhere.Length} user(s) are connected in TORDARIX database.");
                    usersAreConnected = true;
                }
                if (applicationsConnectedInThisMachine.Length > 0) {
                    Logger.LogToFile($"Another {applicationsConnectedInThisMachine.Length} application(s) are connected in TORDARIX database from this machine {Environment.MachineName}.");
                    applicationsAreConnected = true;
                }
                // With no matching sessions, a table with no columns and no rows is returned. If
                // either group is non-empty, the full session table is returned, both groups
                // included. Rows whose Machine is null match neither filter, so a result made only
                // of such rows still returns the empty table.
                if (!usersAreConnected && !applicationsAreConnected)
                    return new DataTable();
                return dsConnectedUsersAndApps.Tables[0];
            }
            catch (Exception ex) {
                throw ex;
            }
            finally {
                Logger.IndentLevel--;
            }
        }
        /// <summary>
        /// Converts a version number with leading zeroes to number without leading zeroes.
        /// </summary>
        /// <param name="version">Version number with leading zeroes</param>
        /// <returns>Normal version number</returns>
        private string GetUnpaddedVersion(string version) {
            // Reads fixed three-digit groups. Example: "011136002" gives "11.136.2", and "011136"
            // gives "11.136.0". Input shorter than six characters throws.
            if (string.IsNullOrEmpty(version)) return "";
            string major = int.Parse(version.Substring(0, 3)).ToString();
            string minor = int.Parse(version.Substring(3, 3)).ToString();
            string build = version.Length > 6 ? int.Parse(version.Substring(6, 3)).ToString() : "0";
            return major + "." + minor + "." + build;
        }

        /// <summary>
        /// Converts a normal version number into a padded one with leading zeroes.
        /// </summary>
        /// <param name="version">Version number without leading zeroes</param>
        /// <returns>Padded version number</returns>
        private string GetPaddedVersion(string version) {
            // Inverse of GetUnpaddedVersion. Example: "11.136.2" gives "011136002", and "11.136"
            // gives "011136000". A version without a dot throws IndexOutOfRangeException. A
            // segment longer than three digits is not cut, so the result exceeds nine characters.
            if (string.IsNullOrEmpty(version)) return "";
            string[] seg = version.Split('.');
            string major = seg[0].PadLeft(3, '0');
            string minor = seg[1].PadLeft(3, '0');
            string build = seg.Length > 2 ? seg[2].PadLeft(3, '0') : "000";
            return major + minor + build;
        }

        /// <summary>
        /// Marks updates as selected in the grid up to a given version.
        /// </summary>
        /// <param name="version">Version number, indicates until where to mark as applied in the grid</param>
        private void MarkUpdatesUpto(string version) {
            // Walks from the first row and stops at the first version greater than the target, so
            // rows are assumed sorted ascending. Example: rows 011130000, 011136002 and 011140000
            // with target 011136002 select the first two.
            for (int i = 0; i < _availableDBUpdates.Rows.Count; i++) {
                int comparisonresult = string.Compare(_availableDBUpdates[i].Version, version, true, System.Globalization.CultureInfo.InvariantCulture);
                if (comparisonresult <= 0)
                    _availableDBUpdates[i].Selected = 1;
                else
                    break;
            }
        }

        /// <summary>
        /// Marks updates as not selected in the grid up to a given version.
        /// </summary>
        /// <param name="version">Version number, indicates until where to mark as not applied in the grid</param>
        private void UnmarkUpdatesUpto(string version) {
            int comparisonresult = 0;
            // Walks from the last row and clears rows until one is smaller than the target, so the
            // target row itself is unselected. Example: the same three rows with target 011136002
            // clear the last two.
            for (int i = _availableDBUpdates.Rows.Count - 1; i >= 0; i--) {
                comparisonresult = string.Compare(_availableDBUpdates[i].Version, version, true, System.Globalization.CultureInfo.InvariantCulture);
                if (comparisonresult >= 0)
                    _availableDBUpdates[i].Selected = 0;
                else
                    break;
            }
        }

        /// <summary>
        /// Runs a SQL file
        /// </summary>
        /// <param name="version">Version number that we want to achieve using the script</param>
        /// <param name="sqlFilePath">Path to the script file</param>
        private void RunSQL(string version, string sqlFilePath) {
            try {
                Logger.IndentLevel++;
                // The output file name is the version followed by "_ScriptOutput_" and a timestamp
                // in ddMMMyyyy_HH_mm_ss form, with the month name taken from the current culture.
                string sqlScriptOuputFilePath = Path.Combine(AppContext.ScriptRunOutputPath, version + "_ScriptOutput_" + DateTime.Now.ToString("ddMMMyyyy_HH_mm_ss") + ".txt");
                Logger.LogToFile($@"Running script {sqlFilePath}, Output path = {sqlScriptOuputFilePath}...");
                try {
                    // Failures are logged here and rethrown to the caller.
                    RunSQLScript(sqlFilePath, sqlScriptOuputFilePath, version);
                }
                catch (Exception ex) {
                    Logger.LogError(ex);
                    throw ex;
                }
                finally {
                    // Runs on success and on failure; a missing output file is only logged, not
                    // thrown.
                    if (!File.Exists(sqlScriptOuputFilePath)) {
                        Logger.LogSeparator();
                        Logger.LogToFile($"ERROR: Output file was not constructed for version {version}.");
                        Logger.LogSeparator();
                    }
                }
            }
            finally {
                Logger.IndentLevel--;
            }
        }

        /// <summary>
        /// Runs the SQL Plus shell file with the locations and authentication for the DB and script file.
        /// </summary>
        /// <param name="patchFilePath">SQL script file path</param>
        /// <param name="outputPath">Path of the file onto which the log of script progress will be written</param>
        /// <param name="lstVersion">Version to be achieved through the scriping</param>
        private void RunSQLScript(string patchFilePath, string outputPath, string lstVersion) {
            try {
                Logger.IndentLevel++;
                string dataSource;
                string uid;
                string pwd;
                OracleConnectionStringBuilder ocsb;
                // The application schema connection gives the data source, user and password; the
                // system connection below gives only its password.
                ocsb = new OracleConnectionStringBuilder(_DAL.GetCurrentDBConnectionString());
                dataSource = Convert.ToString(ocsb.DataSource);
                uid = Convert.ToString(ocsb.UserID);
                pwd = Convert.ToString(ocsb.Password);

                ocsb = new OracleConnectionStringBuilder(_DAL.GetCurrentSystemConnectionString());
                string systempassword = Convert.ToString(ocsb.Password);

                Logger.LogToFile($@"Running script '{patchFilePath}'...");
                // Builds a SQL*Plus "@script" line with positional arguments that the script sees
                // as &1 to &6: system password, schema user, schema password, data source and
                // quoted output path, after the quoted script path.
                string arg0 = string.Format("@\"{0}\" {1} {2} {3} {4} \"{5}\"", patchFilePath, systempassword, uid, pwd, dataSource, outputPath);
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = Path.Combine(AppContext.OracleUtilityPath, "SQLPlus.exe");
                startInfo.ErrorDialog = true;
                // Redirecting standard input requires UseShellExecute to be false.
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardInput = true;
                Logger.LogToFile($@"SQL Plus commandline path: {startInfo.FileName}");
                Process myProcess;
                myProcess = new Process();
                myProcess.StartInfo = startInfo;
                myProcess.Start();
                // The first line logs in and the second runs the script; closing standard input
                // gives SQL*Plus end of input, so it exits after the script instead of waiting for
                // more commands.
                myProcess.StandardInput.WriteLine(string.Format("{0}/{1}@{2}", uid, pwd, dataSource));
                myProcess.StandardInput.WriteLine(arg0);
                myProcess.StandardInput.Close();
                Logger.LogToFile($@"Waiting for script completion...");
                // Waits with no timeout, blocking this thread until SQL*Plus ends.
                myProcess.WaitForExit();
                myProcess.Close();
                Logger.LogToFile($@"Script run complete.");

                Logger.LogToFile($@"Checking version after script run...");
                DataSet dsPackDef = _DAL.GetPackdefDetails();
                string dbVersion = Convert.ToString(dsPackDef.Tables[0].Rows[0]["DB_Version"]);
                Logger.LogToFile($@"Version information obtained.");
                // Success is judged only by the database version after the run. Example: target
                // "011140000" with DB_Version "11.140.0" succeeds. DB_Version still at "11.136.2"
                // marks the patch history as failed (status 0) and throws, which RunSQL logs and
                // rethrows.
                if (string.Compare(this.GetPaddedVersion(dbVersion), lstVersion) == 0) {
                    Logger.LogToFile($@"Script completed successfully.");
                }
                else {
                    Logger.LogToFile($@"Script completed with ERRORS.");
                    Logger.LogToFile($@"Updating Patch history status as 'FAILED'...");
                    _versionManager.UpdatePatchHistoryStatus(lstVersion, 0);
                    Logger.LogToFile($@"Updation completed successfully.");
                    throw new Exception("Errors were encountered while running the script. Please see the log file for detail.");
                }
            }
            finally {
                Logger.IndentLevel--;
            }
        }

        private void RunSQLScript_Exited(object sender, EventArgs e) {
            MessageBox.Show("check");
        }

        private void RunSQLScript_OutputDataReceived(object sender, DataReceivedEventArgs e) {
            File.WriteAllText(this.txtScriptRunOutputPath.Text, e.Data);
        }
    }
}
