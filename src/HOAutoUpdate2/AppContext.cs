/*
 * Gives the updater one static place for configuration and run-time paths. Settings come from a
 * config file in the startup folder, loaded once and then shared by the app-settings,
 * connection-string and utility-path properties. The web connection string is fetched lazily from
 * WebConfiguration and cached. The many path and caption properties are plain slots that callers
 * fill in and read back. IsAdminUser reports whether the current Windows user holds the
 * Administrator role.
 */
using System;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Windows.Forms;

namespace HOAutoUpdate2
{
    public static class AppContext
    {
        /// <summary>
        /// Cached configuration; it stays null until CurrentConfiguration is first read, and is
        /// then reused.
        /// </summary>
        private static Configuration _config = null;
        private static ExeConfigurationFileMap _fileMap = null;
        /// <summary>
        /// Cache for WebConnectionString; filled on first successful read.
        /// </summary>
        private static string _WebConnectionString;

        /// <summary>
        /// Sets these properties to null explicitly; the other auto-properties also start null as
        /// static defaults.
        /// </summary>
        static AppContext()
        {
            ApplicationName = null;
            ApplicationLogFileName = null;
            WinFormWarningMessageCaption = null;
            WinFormDefaultMessageCaption = null;
            ShortDateFormat = null;
            ShortDateTimeFormat = null;
            ApplicationLogPath = null;
            ApplicationTempPath = null;
        }

        /// <summary>
        /// On first access, maps the exe configuration onto a file beside the executable in
        /// Application.StartupPath instead of the default app config, and opens it at machine
        /// level. Later reads return the same object, so AppSettings, ConnectionString and
        /// OracleUtilityPath all read the same loaded file.
        /// </summary>
        public static Configuration CurrentConfiguration
        {
            get
            {
                if (_config == null)
                {
                    _fileMap = new ExeConfigurationFileMap();
                    _fileMap.ExeConfigFilename = Path.Combine(Application.StartupPath, "VeldeBex.Config");
                    _config = ConfigurationManager.OpenMappedExeConfiguration(_fileMap, ConfigurationUserLevel.None);
                }
                return _config;
            }
        }


        public static AppSettingsSection AppSettings => CurrentConfiguration.AppSettings;


        /// <summary>
        /// Reads the named entry from the mapped file's connection-strings section; ToString on
        /// ConnectionStringSettings yields the connection string itself.
        /// </summary>
        public static string ConnectionString => CurrentConfiguration.ConnectionStrings.ConnectionStrings["POSLiteSQL"].ToString();


        /// <summary>
        /// Uses the AppDomain base directory, which is not always the same folder as
        /// Application.StartupPath used for the config file.
        /// </summary>
        public static string ApplicationPath => AppDomain.CurrentDomain.BaseDirectory;

        public static string WebConnectionString
        {
            get
            {
                // Because the check is IsNullOrEmpty, an empty result is not kept, and
                // WebConfiguration is asked again on the next read.
                if (string.IsNullOrEmpty(_WebConnectionString))
                    _WebConnectionString = WebConfiguration.GetWebConnectionString();
                return _WebConnectionString;
            }
        }


        public static string OracleUtilityPath
        {
            get
            {
                // Returns an empty string when the key is absent, so callers get "" rather than an
                // exception for an unset path.
                if (!AppSettings.Settings.AllKeys.Contains("OracleUtilityPath"))
                    return "";
                else
                    return AppSettings.Settings["OracleUtilityPath"].Value;
            }
        }

        /// <summary>
        /// Row for the current store, set and read by callers; nothing here fills it.
        /// </summary>
        public static DataRow Store { get; set; }
        public static string ApplicationName { get; set; }
        public static string ApplicationLogFileName { get; set; }
        public static string ApplicationLogPath { get; set; }
        public static string ApplicationTempPath { get; set; }
        public static string ScriptRunOutputPath { get; set; }
        public static string DownloadedDBUpdatesPath { get; set; }
        public static string DownloadedSWUpdatesPath { get; set; }
        public static string DownloadedThirdPartyAssembliesPathLoose { get; set; }
        public static string DownloadedThirdPartyAssembliesPathFull { get; set; }
        public static string DownloadedReleaseNotesPath { get; set; }
        public static string RemoteDBUpdatesPath { get; set; }
        public static string RemoteSWUpdatesPath { get; set; }
        public static string RemoteThirdPartyAssembliesPathLoose { get; set; }
        public static string RemoteThirdPartyAssembliesPathFull { get; set; }
        public static string RemoteAutoUpdatePath { get; set; }
        public static string RemoteRootPath { get; set; }
        public static string RemoteReleaseNotesPath { get; set; }
        public static string SWExtractPath { get; set; }
        public static string WinFormErrorMessageCaption { get; set; }
        public static string WinFormWarningMessageCaption { get; set; }
        public static string WinFormDefaultMessageCaption { get; set; }
        public static string ShortDateFormat { get; set; }
        public static string ShortDateTimeFormat { get; set; }
        public static string InstallPath { get; set; }



        /// <summary>
        /// returns true only if the current user is in the Administrator role
        /// </summary>
        public static bool IsAdminUser()
        {
            // Any failure while reading the current identity, including access denial, is reported
            // as not being an administrator.
            try
            {
                var identity = WindowsIdentity.GetCurrent();
                var principal = new WindowsPrincipal(identity);

                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            
        }

    }
}
