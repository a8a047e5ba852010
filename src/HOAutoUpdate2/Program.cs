/*
 * Starts the updater: it sets up WinForms rendering, fills AppContext with names, captions, date
 * formats and local and remote paths, and creates the local folders. It stops unless the user is
 * an administrator, then runs the TordarixUpdater form. After that form closes, a true value
 * stored under the AppDomain key RESTART makes it launch HOAutoUpdate2.exe from the folder built
 * from the parent of ApplicationPath. Any exception that reaches Main is logged and shown in an
 * error box, and the message helpers pick the box caption from the icon.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace HOAutoUpdate2
{
    static class Program
    {
        /// <summary>
        /// The main entry point of HO AutoUpdate.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // Both calls must come before any form is created, which is why they precede
            // InitializeContext and the admin check.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            try
            {
                // This runs before the admin check, so the folders are created and the captions
                // set even when a non-admin run then shows the error box.
                InitializeContext();

                if (!AppContext.IsAdminUser())
                {
                    ShowMessage("TORDARIX AutoUpdate must be run as an administrator.", MessageBoxIcon.Error);
                    return;
                }

                Logger.LogSeparator();
                Logger.LogToFile(AppContext.ApplicationName + " started.");
                Logger.LogSeparator();

                Application.Run(new TordarixUpdater());

                // Convert.ToBoolean gives false for null, so nothing restarts when the key was
                // never set.
                if (Convert.ToBoolean(AppDomain.CurrentDomain.GetData("RESTART")))
                {
                    string newAutoUpdate = Path.Combine(Directory.GetParent(AppContext.ApplicationPath).FullName, "HOAutoUpdate2.exe");
                    Logger.LogToFile("Restarting with " + newAutoUpdate + "...");
                    Process.Start(newAutoUpdate);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                ShowException(ex);
            }
        }

        /// <summary>
        /// Sets the names, captions and paths of the application and creates the local folders
        /// </summary>
        public static void InitializeContext()
        {
            AppContext.ApplicationName = "HOAutoUpdate2";
            AppContext.ApplicationLogFileName = "HOAutoUpdate2.log";
            AppContext.WinFormDefaultMessageCaption = "TORDARIX AutoUpdate";
            AppContext.WinFormWarningMessageCaption = "TORDARIX AutoUpdate - Warning";
            AppContext.WinFormErrorMessageCaption = "TORDARIX AutoUpdate - Error";
            AppContext.ShortDateFormat = "dd-MMM-yyyy";
            AppContext.ShortDateTimeFormat = "dd-MMM-yyyy HH:mm:ss";

            string applicationPath = AppContext.ApplicationPath;
            // The trailing separator is trimmed first because GetParent of a path ending in a
            // separator returns that same folder. For example, C:\App\AutoUpdate\ gives C:\App.
            AppContext.InstallPath = Directory.GetParent(applicationPath.TrimEnd(Path.DirectorySeparatorChar)).FullName;
            AppContext.ApplicationLogPath = Path.Combine(applicationPath, "Logs");
            AppContext.ApplicationTempPath = Path.Combine(applicationPath, "Temp");
            AppContext.ScriptRunOutputPath = Path.Combine(applicationPath, "ScriptOutput");
            AppContext.DownloadedDBUpdatesPath = Path.Combine(applicationPath, "Updates", "DBUpdates");
            AppContext.DownloadedSWUpdatesPath = Path.Combine(applicationPath, "Updates", "SWUpdates");
            AppContext.DownloadedThirdPartyAssembliesPathLoose = Path.Combine(applicationPath, "Updates", "ThirdPartyAssemblies", "Loose");
            AppContext.DownloadedThirdPartyAssembliesPathFull = Path.Combine(applicationPath, "Updates", "ThirdPartyAssemblies", "Full");
            AppContext.DownloadedReleaseNotesPath = Path.Combine(applicationPath, "Updates", "ReleaseNotes");
            AppContext.SWExtractPath = Path.Combine(applicationPath, "Updates", "SWExtract");

            // The remote paths are relative, use backslashes and all sit under the HOUpdates root.
            AppContext.RemoteRootPath = "HOUpdates";
            AppContext.RemoteDBUpdatesPath = @"HOUpdates\DBUpdates";
            AppContext.RemoteSWUpdatesPath = @"HOUpdates\SWUpdates";
            AppContext.RemoteThirdPartyAssembliesPathLoose = @"HOUpdates\ThirdPartyAssemblies\Loose";
            AppContext.RemoteThirdPartyAssembliesPathFull = @"HOUpdates\ThirdPartyAssemblies\Full";
            AppContext.RemoteAutoUpdatePath = @"HOUpdates\AutoUpdate";
            AppContext.RemoteReleaseNotesPath = @"HOUpdates\ReleaseNotes";

            // CreateDirectory does nothing for a folder that already exists, so repeated starts do
            // no harm.
            foreach (string folder in new string[] { AppContext.ApplicationLogPath, AppContext.ApplicationTempPath, AppContext.ScriptRunOutputPath,
                AppContext.DownloadedDBUpdatesPath, AppContext.DownloadedSWUpdatesPath, AppContext.DownloadedThirdPartyAssembliesPathLoose,
                AppContext.DownloadedThirdPartyAssembliesPathFull, AppContext.DownloadedReleaseNotesPath, AppContext.SWExtractPath })
            {
                Directory.CreateDirectory(folder);
            }
        }

        public static DialogResult ShowMessage(string text, MessageBoxIcon icon)
        {
            return ShowMessage(text, icon, MessageBoxButtons.OK);
        }

        public static DialogResult ShowMessage(string text, MessageBoxIcon icon, MessageBoxButtons buttons)
        {
            string caption = AppContext.WinFormDefaultMessageCaption;
            // Error selects the error caption and Warning the warning caption. Exclamation has the
            // same enum value as Warning, so it also gets the warning caption, and every other
            // icon gets the default.
            if (icon == MessageBoxIcon.Error)
                caption = AppContext.WinFormErrorMessageCaption;
            else if (icon == MessageBoxIcon.Warning)
                caption = AppContext.WinFormWarningMessageCaption;

            return MessageBox.Show(text, caption, buttons, icon);
        }

        public static void ShowException(string text, Exception ex)
        {
            // Puts the context text first, then a blank line, then "Reason:" and the exception
            // message.
            ShowMessage(text + Environment.NewLine + Environment.NewLine + "Reason:" + Environment.NewLine + ex.Message, MessageBoxIcon.Error);
        }

        public static void ShowException(Exception ex)
        {
            ShowMessage(ex.Message, MessageBoxIcon.Error);
        }
    }
}
