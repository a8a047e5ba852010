/*
 * Drives the updater's three install paths and their helpers on the TordarixUpdater form. Database
 * updates download one .SQL script per selected version and run them in order. Software updates
 * fetch a single zip, extract it to a scratch folder and copy it over the install folder.
 * Dependency updates fetch loose third-party files and then copy them in. Each path runs the
 * feasibility check first and re-queries connected users until nobody is connected or the user
 * aborts. The remaining helpers parse the update list file, check for and fetch a newer copy of
 * the updater itself, and clear or unzip folders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceProcess;
using System.Windows.Forms;
using HOAutoUpdate2.Oracle;
using Ionic.Zip;
using System.Globalization;
using System.Data.SqlClient;
using System.Security.AccessControl;
using DevExpress.XtraEditors;
namespace HOAutoUpdate2
{
    public partial class TordarixUpdater : XtraForm
    {
        #region Database Updates

        /// <summary>
        /// Downloads and runs the SQL script for each selected row in the order given, then syncs
        /// the OLAP schema, refreshes the versions and records history. updateWasStarted starts
        /// true and becomes false only when SQLPlus is missing or the user cancels at the
        /// connected-users dialog. Any other early exception leaves it true. A failure while
        /// downloading or applying marks the current row Failed, opens the script output and the
        /// log in Notepad, and rethrows to the caller.
        /// </summary>
        private void DownloadAndApplyDBUpdates(AutoUpdateCollection.UpdateListRow[] selectedRows, out bool updateWasStarted)
        {
            // Set before any check can throw. It is cleared only by the finally block, which
            // covers exceptions from the main try but not the checks above it.
            _updateInProgress = true;
            updateWasStarted = true;

            // _downloader must be set before this call, because every script download goes through
            // it.
            if (_downloader == null) throw new Exception("No download option selected.");

            Logger.LogToFile("DownloadAndApplyDBUpdates: CALLING Application Update Feasibility Check..."  + _licenseCheckDone.ToString().ToUpper());

            // Unlike the software and dependency paths, which return quietly here, this path
            // throws, so the caller sees a failure.
            if (!CanApplicationBeUpdated(_licenseCheckDone)) throw new Exception("Software update is not possible at this point.");

            if (!IsSQLPlusAccessible())
            {
                Program.ShowMessage("SQLPlus utility is not accessible. Please make sure that the path to SQLPlus utility is set in environment variable (PATH).", MessageBoxIcon.Exclamation);
                updateWasStarted = false;
                throw new Exception("HOUpdater failed to proceed.");
            }

            // Re-queries the connected users after every dialog. Only Abort or Cancel leave by
            // throwing, and any other dialog result loops back for a fresh check. The loop breaks
            // only when the query returns zero rows.
            while (true)
            {
                Logger.LogToFile(String.Format("Checking if any user or other applications are using the database (except AutoUpdate)..."));
                DataTable connectedUsers = GetConnectedUsersAndApplications();
                Logger.LogToFile(String.Format("Total connected users and applications: {0}.", connectedUsers.Rows.Count));
                if (connectedUsers.Rows.Count > 0)
                {
                    Logger.LogToFile(String.Format("Users and applications are found connected. Cannot proceed."));
                    DisplayConnectedUser connectedUserDialog = new DisplayConnectedUser(connectedUsers);
                    DialogResult result = connectedUserDialog.ShowDialog();
                    if (result == DialogResult.Abort || result == DialogResult.Cancel)
                    {
                        updateWasStarted = false;
                        Logger.LogToFile("User/Application is connected to TORDARIX Database. User has chosen to cancel HO Update.");
                        throw new Exception("HO updation cancelled");
                    }
                }
                else
                    break;
            }

           
            

            Logger.LogToFile(String.Format("Start downloading and applying patches from web..."));
            Logger.LogToFile(String.Format("Database updates will be downloaded at {0}", AppContext.DownloadedDBUpdatesPath));

            string remoteFileName = "";
            // currentVersion stays null until the first row is reached. The catch block uses that
            // to choose between the per-version error path, which opens the script output, and the
            // general one, which opens only the log.
            AutoUpdateCollection.UpdateListRow currentVersion = null;

            try
            {
                // Paired with the decrement in finally, so the log indentation is restored whether
                // the loop succeeds or fails.
                Logger.IndentLevel++;

                Logger.LogToFile(String.Format("Getting current WebCP value..."));
                // Snapshots _webCP into _oldWebCP before any script runs.
                _oldWebCP = _webCP;

                pnlSystemBusy.Visible = true;
                foreach (AutoUpdateCollection.UpdateListRow version in selectedRows)
                {
                    currentVersion = version;

                    // Finds the grid position of this version through the binding source. When the
                    // version is not bound, Find returns a negative index and no row is
                    // highlighted.
                    int index = bsUpdates.Find("Version", version.Version);
                    if (index >= 0)
                    {
                        dgvUpdates.Rows[index].Selected = true;
                        Application.DoEvents();
                    }

                    // Each script is named after the padded version string plus .SQL. The same
                    // name is used on the server and in the local download folder.
                    remoteFileName = version.Version + ".SQL";

                    string remoteFile = Path.Combine(AppContext.RemoteDBUpdatesPath, remoteFileName);
                    string localFile = Path.Combine(AppContext.DownloadedDBUpdatesPath, remoteFileName);

                    Logger.LogToFile(String.Format("Downloading database update for version {0}...", version.VersionDisplay));
                    version.Status = "Downloading...";

                    // Set before each Download call, so the field names the kind of update whose
                    // transfer is in flight.
                    _currentDownloadCaller = DownloadCaller.DatabaseUpdate;
                    _downloader.Download(remoteFile, localFile, true);

                    Logger.LogToFile(String.Format("Download successful."));
                    version.Status = "Downloaded";
                    Application.DoEvents();

                    Logger.LogToFile(String.Format("Applying database update for version {0}...", version.VersionDisplay));

                    version.Status = "Applying";

                    dgvUpdates.Rows[_appliedUpdatesCount].Selected = true;
                     
                    // Runs the downloaded script for this version. Rows are processed strictly in
                    // the array order, so an earlier script has always completed before a later
                    // one starts.
                    RunSQL(version.Version, localFile);

                    version.Status = "Applied";
                    // The counter persists across calls. Scrolling to counter minus one keeps the
                    // row just applied at the top of the grid. For example, after the third script
                    // the counter is 3 and row 2 is the first one shown.
                    _appliedUpdatesCount++;
                    dgvUpdates.FirstDisplayedScrollingRowIndex = _appliedUpdatesCount - 1;
                    lblAppliedUpdateCount.Text = _appliedUpdatesCount.ToString();
                    Logger.LogToFile(String.Format("Apply successful."));
                    // Pumps the message queue so the grid and labels repaint while the synchronous
                    // loop keeps the UI thread busy.
                    Application.DoEvents();

                }

                //Sync OLAP
                try
                {
                    Logger.LogToFile(String.Format("Starting OLAP schema synchronization..."));
                    _DAL.SyncOLAPSchemaFromProduction();
                    Logger.LogToFile(String.Format("Completed OLAP schema synchronization."));
                }
                catch (Exception ex)
                {
                    // An exception carrying a FAILREASON data entry means the production and OLAP
                    // versions already match. It is only logged. Any other OLAP failure shows a
                    // message but does not stop the database update.
                    if (ex.Data.Contains("FAILREASON"))
                    {
                       string exMessage = "Production database MIS_VERSION is same as OLAP database MIS_VERSION. Update is not required.";
                       Logger.LogToFile(exMessage);

                    }
                    else
                    {
                        Program.ShowMessage("There was some issue while updating OLAP database.", MessageBoxIcon.Information);
                        Logger.LogError(ex);
                    }
                }



                // Runs after every script has been applied, so the version labels are read afresh
                // before history is written.
                RefreshVersions(false);

                try
                {
                    // Reads the label after RefreshVersions and pads it before passing it on.
                    // History failures are logged only, so the database update still counts as
                    // successful.
                    if (!string.IsNullOrEmpty(lblCurrentDBVersion.Text))
                    {
                        string paddedVersion = this.GetPaddedVersion(lblCurrentDBVersion.Text);
                        UpdateSWUpdateHistory(paddedVersion);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                }
            }
            catch (Exception ex)
            {
                string msg;

                // A non-null currentVersion means the failure happened at or after a specific row.
                // That row is marked Failed and its script output file is opened next to the log.
                if (currentVersion != null)
                {
                    currentVersion.Status = "Failed";

                    msg = String.Format("Error occured while downloading or applying update {0}. The script output and the update log will now be opened for viewing.", currentVersion.VersionDisplay);

                    Logger.LogToFile(msg);
                    Logger.LogError(ex);

                    Program.ShowMessage(msg, MessageBoxIcon.Error);
                    
                    //Open Script output file
                    try
                    {
                        // The output file is located by convention as Version_ScriptOutput.txt
                        // under ScriptRunOutputPath. If the file cannot be opened, a warning is
                        // shown and the main error still propagates.
                        string scriptOutputFile = Path.Combine(AppContext.ScriptRunOutputPath, currentVersion.Version + "_ScriptOutput.txt");
                        ProcessStartInfo pInfo = new ProcessStartInfo();
                        pInfo.UseShellExecute = true;
                        pInfo.FileName = "Notepad.exe";
                        pInfo.Arguments = scriptOutputFile;
                        Process.Start(pInfo);
                    }
                    catch (Exception exc)
                    {
                        Program.ShowMessage("Error occured while trying to open script output file.\n\n" + exc.Message, MessageBoxIcon.Warning);
                    }

                    //Open Log file
                    try
                    {
                        ProcessStartInfo pInfo = new ProcessStartInfo();
                        pInfo.UseShellExecute = true;
                        pInfo.FileName = "Notepad.exe";
                        pInfo.Arguments = Logger.LogFilePath;
                        Process.Start(pInfo);
                    }
                    catch (Exception exc)
                    {
                        Program.ShowMessage("Error occured while trying to open log file.\n\n" + exc.Message, MessageBoxIcon.Warning);
                    }
                }
                else
                {
                    msg = String.Format("Error occured while attempting to apply database updates. The update log will now be opened for viewing.");
                    Logger.LogToFile(msg);
                    Logger.LogError(ex);

                    Program.ShowMessage(msg, MessageBoxIcon.Error);

                    //Open Log file
                    try
                    {
                        ProcessStartInfo pInfo = new ProcessStartInfo();
                        pInfo.UseShellExecute = true;
                        pInfo.FileName = "Notepad.exe";
                        pInfo.Arguments = Logger.LogFilePath;
                        Process.Start(pInfo);
                    }
                    catch (Exception exc)
                    {
                        Program.ShowMessage("Error occured while trying to open log file.\n\n" + exc.Message, MessageBoxIcon.Warning);
                    }
                }
                // A bare rethrow keeps the original stack trace for the caller after the UI has
                // reported the failure.
                throw;
            }
            finally
            {
                _updateInProgress = false;
                Logger.IndentLevel--;

                // Deletes only the rows whose status is Applied, compared case-insensitively.
                // Failed rows and rows never reached remain in the list and can be selected again.
                foreach (AutoUpdateCollection.UpdateListRow updatedRow in selectedRows)
                {
                    if (updatedRow.Status.ToUpper() == "APPLIED")
                        updatedRow.Delete();
                }
            }
        }

        #endregion

        #region Software Updates

        /// <summary>
        /// Installs the software package for the padded data version. The steps run in a fixed
        /// order: download, clear the extract folder, extract, clear the web report layouts, copy
        /// into the install path, write the version to file and then to the database, and delete
        /// obsolete files. The outer catch logs and reports every failure, including a user cancel,
        /// and does not rethrow, so the caller always returns normally.
        /// </summary>
        private void DownloadAndApplySoftware(out bool updateWasStarted)
        {
            updateWasStarted = true;
            try
            {
                Logger.LogToFile("DownloadAndApplySoftware: CALLING Application Update Feasibility Check..." + _licenseCheckDone.ToString().ToUpper());

                // Returns quietly with updateWasStarted still true when the feasibility check
                // fails.
                if (!CanApplicationBeUpdated(_licenseCheckDone)) return;

                // Same connected-users gate as the database path. The cancel exception thrown here
                // is caught by this method's own outer catch.
                while (true)
                {
                    Logger.LogToFile(String.Format("Checking if any user or other applications are using the database (except AutoUpdate)..."));

                    DataTable connectedUsers = GetConnectedUsersAndApplications();
                    Logger.LogToFile(String.Format("Total connected users and applications: {0}.", connectedUsers.Rows.Count));
                    if (connectedUsers.Rows.Count > 0)
                    {
                        Logger.LogToFile(String.Format("Users and applications are found connected. Cannot proceed."));
                        DisplayConnectedUser connectedUserDialog = new DisplayConnectedUser(connectedUsers);
                        DialogResult result = connectedUserDialog.ShowDialog();
                        if (result == DialogResult.Abort || result == DialogResult.Cancel)
                        {
                            updateWasStarted = false;
                            Logger.LogToFile("User/Application is connected to TORDARIX Database. User has chosen to cancel HO Update.");
                            throw new Exception("HO updation cancelled");
                        }
                    }
                    else
                        break;

                }

                Ionic.Zip.ZipFile zFile = new ZipFile();
                zFile.ExtractProgress += new EventHandler<ExtractProgressEventArgs>(zipFile_ExtractProgress);

                // The package name comes from _dataVersion padded to the fixed-width form used for
                // file names.
                string paddedVersion = this.GetPaddedVersion(_dataVersion);

                string remoteFileName = string.Empty;

                // For this one _swVersion value, the larger of the two strings by
                // invariant-culture comparison picks the zip. For example, "011200000" against
                // "011100000" gives 011200000.zip, and equal values give the _swVersion name. For
                // any other _swVersion, the padded data version is always used.
                if (_swVersion == "011100000")
                {
                    int result = String.Compare(paddedVersion, _swVersion, true, CultureInfo.InvariantCulture);
                    if (result > 0)
                    {
                        remoteFileName = paddedVersion + ".zip";
                    }
                    else if (!(result > 0))
                    {
                        remoteFileName = _swVersion + ".zip";
                    }
                }
                else
                {
                    remoteFileName = paddedVersion + ".zip";
                }

                string remoteFile = Path.Combine(AppContext.RemoteSWUpdatesPath, remoteFileName);
                string localFile = Path.Combine(AppContext.DownloadedSWUpdatesPath, remoteFileName);



                ResetDownloadProgressBar(100, String.Format("Downloading update package {0}...", remoteFileName));
                ResetApplyProgressBar(0, "Apply progress...");

                try
                {
                    // The file size is queried before the transfer starts. An unreachable or
                    // missing package therefore fails here and is reported as a download failure.
                    _downloader.GetFileSize(remoteFile);

                    _currentDownloadCaller = DownloadCaller.SoftwareUpdate;
                    _downloader.Download(remoteFile, localFile, true);

                    SetDownloadProgressBar(100, String.Format("Update package downloaded"), null);
                }
                catch (Exception ex)
                {
                    ResetDownloadProgressBar(100, String.Format("Downloading update package {0} failed.", remoteFileName));
                    Logger.LogError(ex);
                    Program.ShowException(String.Format("Error occured while getting downloading update package for version {0} from update server.", _dataVersion), ex);
                    throw;
                }

                try
                {
                    // First clears the read-only flag on files one level down and deletes them. A
                    // file whose attribute cannot be reset is logged, and its delete is still
                    // attempted.
                    foreach (string dirName in Directory.GetDirectories(AppContext.SWExtractPath))
                    {
                        foreach (string fileName in Directory.GetFiles(dirName))
                        {
                            try
                            {
                                bool result = (File.GetAttributes(fileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
                                if (result) File.SetAttributes(fileName, FileAttributes.Normal);
                            }
                            catch (Exception flex)
                            {
                                Logger.LogToFile(String.Format("COULD NOT SET ATTRIBUTE FOR {0}. COPY MIGHT FAIL. PLEASE CONTACT SUPPORT.", fileName));
                                Logger.LogError(flex);
                            }
                            File.Delete(fileName);
                        }
                    }

                    // Then removes the whole extract folder recursively, so no files from an
                    // earlier package mix with the new extraction.
                    DirectoryInfo directory = new DirectoryInfo(AppContext.SWExtractPath);
                    if (Directory.Exists(directory.FullName.ToString()))
                    {
                        DeleteFileSystemInfo(directory);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                    Program.ShowException("Error occured while clearing extract path.", ex);
                    throw;
                }

                try
                {
                    // Replaces the placeholder archive with one read from the downloaded file. The
                    // progress handler is attached again because it belongs to the new instance.
                    zFile.Dispose();
                    zFile = Ionic.Zip.ZipFile.Read(localFile);
                    zFile.ExtractProgress += new EventHandler<ExtractProgressEventArgs>(zipFile_ExtractProgress);

                    ResetApplyProgressBar(zFile.Entries.Count, "Extracting files...");
                    zFile.ExtractAll(AppContext.SWExtractPath, Ionic.Zip.ExtractExistingFileAction.OverwriteSilently);
                    SetApplyProgressBar(zFile.Entries.Count, "Files extracted");
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                    Program.ShowException("Error occured while extracting update package.", ex);
                    throw;
                }
                finally
                {
                    // Runs whether extraction succeeds or fails. It detaches the handler and
                    // disposes the archive so the zip file is not left open.
                    zFile.ExtractProgress -= new EventHandler<ExtractProgressEventArgs>(zipFile_ExtractProgress);

                    zFile.Dispose();
                    zFile = null;
                }

                // The system web report layouts are emptied and removed before copying. If the
                // folder is absent, this step is skipped.
                string layoutFolderPath = Path.Combine(AppContext.InstallPath, "Shared\\Layouts\\WebReports\\System");
                if (Directory.Exists(layoutFolderPath))
                {
                    try
                    {
                        foreach (string dirName in Directory.GetDirectories(layoutFolderPath))
                        {
                            foreach (string fileName in Directory.GetFiles(dirName))
                            {
                                try
                                {
                                    bool result = (File.GetAttributes(fileName) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly;
                                    if (result) File.SetAttributes(fileName, FileAttributes.Normal);
                                }
                                catch (Exception flex)
                                {
                                    Logger.LogToFile(String.Format("COULD NOT SET ATTRIBUTE FOR {0}. COPY MIGHT FAIL. PLEASE CONTACT SUPPORT.", fileName));
                                    Logger.LogError(flex);
                                }
                                File.Delete(fileName);
                            }
                        }

                        DirectoryInfo directory = new DirectoryInfo(layoutFolderPath);
                        if (Directory.Exists(directory.FullName.ToString()))
                        {
                            DeleteFileSystemInfo(directory);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogError(ex);
                        Logger.LogToFile("Unable to delete content of the folder " + layoutFolderPath + Environment.NewLine + "Reason :" + ex.Message);
                        throw;
                    }
                }

                try
                {
                    // _updateInProgress is true only while files are copied into the install
                    // folder, and finally resets it even when the copy fails.
                    _updateInProgress = true;

                    string msg = "File copying is about to start. Please ensure the following:\n\n1. No user is connected to the system.\n2. TORDARIX application files are not in use by any application.\n";
                    Program.ShowMessage(msg, MessageBoxIcon.Warning);


                    CopyFolder(AppContext.SWExtractPath, AppContext.InstallPath, CopyFolderCaller.SoftwareUpdate);

                    // The version is written locally and shown in the label before the database
                    // write below. A database failure therefore leaves the local record already
                    // advanced.
                    _versionManager.WriteSWVersion(paddedVersion);
                    lblCurrentSWVersion.Text = GetUnpaddedVersion(paddedVersion);
                    Application.DoEvents();

                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                    Program.ShowException("Error occured while updating software files.", ex);
                    throw;
                }
                finally
                {
                    _updateInProgress = false;
                }

                try
                {
                    // The database stores the unpadded form, while the local write above stores
                    // the padded one.
                    _versionManager.WriteSWVersionToDB(GetUnpaddedVersion(paddedVersion));
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                    Program.ShowException("Error occured while updating SW version.", ex);
                    throw;
                }

                try
                {
                    DeleteListOfFiles();
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                    Program.ShowException("Error occured while deleting obsolete files.", ex);
                    throw;
                }
            }
            catch (Exception ex)
            {
                // Final catch for every failure in this method, including the inner ones that
                // already showed their own message before rethrowing.
                Logger.LogError(ex);
                Program.ShowException("Error occured while updating software version.", ex);
            }
        }

        #endregion


        /// <summary>
        /// Downloads each pending third-party file into a mirrored folder tree, copies the
        /// downloaded set into place, clears the pending list, and empties the download folder. A
        /// file that already exists locally is not downloaded again. Download and copy failures are
        /// reported and rethrown, and a user cancel throws with updateWasStarted set to false.
        /// </summary>
        private void DownloadAndApplyDependency(out bool updateWasStarted)
        {
            string thirdPartyFileName = "";
            string remoteFile = "";
            string localFile = "";
            string relativeFolder = "";
            string localFolder = "";
            long fileSize;
            int TotalDownloads = 0;
            updateWasStarted = true;

            Logger.LogToFile("DownloadAndApplyDependency: CALLING Application Update Feasibility Check..." + _licenseCheckDone.ToString().ToUpper());

            // Returns quietly with updateWasStarted still true, as in the software path.
            if (!CanApplicationBeUpdated(_licenseCheckDone)) return;

            while (true)
            {
                Logger.LogToFile(String.Format("Checking if any user or other applications are using the database (except AutoUpdate)..."));

                DataTable connectedUsers = GetConnectedUsersAndApplications();
                Logger.LogToFile(String.Format("Total connected users and applications: {0}.", connectedUsers.Rows.Count));
                if (connectedUsers.Rows.Count > 0)
                {
                    Logger.LogToFile(String.Format("Users and applications are found connected. Cannot proceed."));
                    DisplayConnectedUser connectedUserDialog = new DisplayConnectedUser(connectedUsers);
                    DialogResult result = connectedUserDialog.ShowDialog();
                    if (result == DialogResult.Abort || result == DialogResult.Cancel)
                    {
                        updateWasStarted = false;
                        Logger.LogToFile("User/Application is connected to TORDARIX Database. User has chosen to cancel HO Update.");
                        throw new Exception("HO updation cancelled");
                    }
                }
                else
                    break;
            }

            // Becomes true once any file has been processed. With an empty pending list nothing is
            // copied, but the download folder is still emptied and the obsolete-file deletion
            // still runs.
            bool downloaded = false;



            try//Download file
            {
                _updateInProgress = true;
                ResetApplyProgressBar(0, "Apply progress...");
                foreach (AutoUpdateCollection.ThirdPartyFileListRow file in _availableThirdPartyUpdates)
                {
                    // file.Name is a relative path with backslashes. For "Lib\Sub\a.dll", fileName
                    // is "a.dll" and relativeFolder is "Lib\Sub\", which is recreated under the
                    // local loose-download root.
                    string fileName = file.Name.Substring(file.Name.LastIndexOf("\\") + 1);
                    relativeFolder = file.Name.Replace(fileName, "");
                    localFolder = Path.Combine(AppContext.DownloadedThirdPartyAssembliesPathLoose, relativeFolder);
                    if (!Directory.Exists(localFolder))
                        Directory.CreateDirectory(localFolder);

                    // The remote path is built by string concatenation of the remote root and the
                    // relative folder, then combined with the file name.
                    remoteFile = Path.Combine(AppContext.RemoteThirdPartyAssembliesPathLoose + "\\" + relativeFolder, fileName);
                    thirdPartyFileName = Path.Combine(localFolder, fileName);

                    localFile = Path.GetFileName(thirdPartyFileName);
                    fileSize = file.Size;

                    ResetTPDownloadProgressBar(100, String.Format("Downloading file {0}...", localFile));

                    _currentDownloadCaller = DownloadCaller.ThirdPartyLoose;
                    file.Status = "Downloading...";
                    // An existing local copy counts as downloaded. Because the folder is emptied
                    // only after a successful copy, files left behind by a run that failed before
                    // that point are reused.
                    if (!File.Exists(thirdPartyFileName))
                        _downloader.Download(remoteFile, thirdPartyFileName, true);
                    file.Status = "Downloaded";
                    TotalDownloads++;
                    // Scrolls the grid down by one row per file but skips the final row, because
                    // that index equals RowCount and is outside the grid.
                    if (TotalDownloads != dgvTP.RowCount)
                    {
                        dgvTP.FirstDisplayedScrollingRowIndex = TotalDownloads;
                    }
                    SetTPDownloadProgressBar(100, "File downloaded", null);

                    try
                    {
                        // Stamps the creation and modified times from the update list onto the
                        // local file. Failures here are ignored, so only the timestamps may
                        // differ.
                        File.SetCreationTime(thirdPartyFileName, file.CreatedOn);
                        File.SetLastWriteTime(thirdPartyFileName, file.LastModifiedOn);
                    }
                    catch (Exception)
                    {
                    }

                    downloaded = true;
                }
            }
            catch (Exception ex)
            {
                ResetTPDownloadProgressBar(100, String.Format("Downloading file {0} failed.", thirdPartyFileName));
                Logger.LogError(ex);
                Program.ShowException("Error occured while extracting update package.", ex);
                throw;
            }
            finally
            {
                _updateInProgress = false;
            }

            try
            {
                _updateInProgress = true;
                // _updateInProgress is raised again only for the copy stage and reset in finally.
                if (downloaded)
                {
                    string msg = "Dependency file copying is about to start. Please ensure the following:\n\n1. No user is connected to the system.\n2. TORDARIX application files are not in use by any application.\n";
                    Program.ShowMessage(msg, MessageBoxIcon.Warning);

                    CopyThirdPartyAssemblies();
                    // Clearing the list after a successful copy means a later call finds nothing
                    // to download.
                    _availableThirdPartyUpdates.Clear();

                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                Program.ShowException("Error occured while extracting update package.", ex);
                throw;
            }
            finally
            {
                _updateInProgress = false;
            }

            // Deletes every file under the loose download root, recursively, but leaves the
            // directory tree in place. This runs only when the copy stage did not throw.
            string[] downloadedFiles = Directory.GetFiles(AppContext.DownloadedThirdPartyAssembliesPathLoose, "*.*", SearchOption.AllDirectories);
            foreach (string downloadedFile in downloadedFiles)
            {
                File.Delete(downloadedFile);
            }

            try
            {
                DeleteListOfFiles();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                Program.ShowException("Error occured while deleting obsolete files.", ex);
                throw;
            }
        }

        #region Load Updates

        /// <summary>
        /// Parses the comma-separated update list into rows newer than baseVersion. Each line holds
        /// version, CP, a database flag, a software flag, an eight-digit yyyyMMdd date and a
        /// description. It may add an AutoUpdate version and, only when there are exactly eight
        /// fields, a WebCP. Lines that need a newer updater, or that reach the lowest vendor-locked
        /// version above the base, are skipped. A malformed line throws.
        /// </summary>
        private AutoUpdateCollection.UpdateListDataTable GetUpdatesTable(string updateListFile, string baseVersion, out List<AutoUpdateCollection.UpdateListRow> nonEditableRows)
        {
            string line = "";

            string version = "";
            string versionDisplay = "";
            string cp = "";
            string webCP = "";
            string desc = "";
            string DBPresent = "";
            string SWPresentDisplay = "";

            int DBPresentInt = 0;
            int SWPresentInt = 0;

            decimal patchAutoUpdateVersion;
            patchAutoUpdateVersion = decimal.Zero;

            DateTime dt = DateTime.Now;
            string[] splitOnComma;

            AutoUpdateCollection.UpdateListDataTable newUpdates = new AutoUpdateCollection.UpdateListDataTable();
            nonEditableRows = new List<AutoUpdateCollection.UpdateListRow>();

            // A missing list file is an error rather than an empty result.
            if (!File.Exists(updateListFile)) throw new Exception(String.Format("{0} is not available.", updateListFile));

            DBPresent = "";
            SWPresentDisplay = "";

            try
            {
                Logger.IndentLevel++;

                bool webCPBlocked;
                CheckForBlockedInstallation(out webCPBlocked);
                // When the installation is WebCP-blocked and no vendor-locked versions are known,
                // the empty table is returned without reading the file.
                if (webCPBlocked && _vendorLockedVersion.Count == 0) return newUpdates;

                Logger.LogToFile(String.Format("Starting to read update list from {0}...", updateListFile));
                using (StreamReader sr = new StreamReader(updateListFile))
                {
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Blank lines are skipped. Any other line must have at least six fields,
                        // or the indexing below throws.
                        if (String.IsNullOrEmpty(line)) continue;

                        Logger.LogToFile(String.Format("Read line: {0}", line));

                        // The description is the sixth field, so it must not contain commas. A
                        // comma inside it would shift the optional fields that follow.
                        splitOnComma = line.Split(',');
                        version = splitOnComma[0];
                        versionDisplay = GetUnpaddedVersion(splitOnComma[0]);
                        cp = splitOnComma[1];

                        // The flag fields are parsed as integers, and only the value 1 displays as
                        // Yes.
                        DBPresentInt = Int32.Parse(splitOnComma[2]);
                        DBPresent = DBPresentInt == 1 ? "Yes" : "No";

                        SWPresentInt = Int32.Parse(splitOnComma[3]);
                        SWPresentDisplay = SWPresentInt == 1 ? "Yes" : "No";


                        // The date field is sliced by position. The first four characters are the
                        // year, the next two the month and the last two the day.
                        int year = Int32.Parse(splitOnComma[4].Substring(0, 4));
                        int month = Int32.Parse(splitOnComma[4].Substring(4, 2));
                        int day = Int32.Parse(splitOnComma[4].Substring(6, 2));

                        dt = new DateTime(year, month, day);
                        desc = splitOnComma[5];

                        // A line with only six fields is treated as needing AutoUpdate version 1.
                        if (splitOnComma.Length < 7)
                            patchAutoUpdateVersion = Decimal.One;
                        else
                            patchAutoUpdateVersion = Decimal.Parse(splitOnComma[6]);
                        webCP = splitOnComma.Length == 8 ? splitOnComma[7] : "";

                        // Versions are compared as strings with the invariant culture, ignoring
                        // case. This orders correctly only because padded versions have equal
                        // length.
                        int compareBaseVerAndCurrentVer = String.Compare(version, baseVersion, true, CultureInfo.InvariantCulture);
                        if (compareBaseVerAndCurrentVer <= 0)
                        {
                            //This means this version is lower than current database version. No need to add to update list.
                            continue;
                        }
                        else
                        {
                            // Skips patches that declare a newer AutoUpdate version than this
                            // build's AUTO_UPDATE_VERSION, so they stay hidden until the updater
                            // itself is upgraded.
                            if (patchAutoUpdateVersion > AUTO_UPDATE_VERSION)
                            {
                                continue;
                            }
                            else
                            {
                                // Takes the vendor-locked versions above the base, and the
                                // smallest of them becomes the ceiling. For example, with base
                                // 011000000 and a lock at 011300000, only 011100000 and 011200000
                                // are listed, and 011300000 and later are skipped.
                                List<string> checkVendorLocked = _vendorLockedVersion.Where<string>(i => String.Compare(i, baseVersion, true, CultureInfo.InvariantCulture) > 0).ToList<string>();
                                
                                if (checkVendorLocked.Count > 0)
                                {
                                    string minVendorLockedVersion = checkVendorLocked.Min();

                                    int compareValLockedVerWithCurrentVer = String.Compare(version, minVendorLockedVersion, true, CultureInfo.InvariantCulture);
                                    if (compareValLockedVerWithCurrentVer >= 0)
                                    {
                                        //This means this version is greater than the vendor locked version. No need to add to update list.
                                        continue;
                                    }
                                }


                                // Builds the grid row from the parsed fields. ReleaseNotes is
                                // always set to the literal "View".
                                AutoUpdateCollection.UpdateListRow newRow = newUpdates.NewUpdateListRow();

                                newRow.VersionDisplay = versionDisplay;
                                newRow.Version = version;
                                newRow.CP = cp;
                                newRow.DatabasePatchPresent = DBPresentInt;
                                newRow.DatabasePatchPresentDisplay = DBPresent;
                                newRow.FilePatchPresent = SWPresentInt;
                                newRow.FilePatchPresentDisplay = SWPresentDisplay;
                                newRow.ReleaseDate = dt;
                                newRow.Description = desc;
                                newRow.AutoUpdateVersion = patchAutoUpdateVersion.ToString();
                                newRow.ReleaseNotes = "View";
                                newRow.WebCP = webCP;
                                newUpdates.AddUpdateListRow(newRow);

                                Logger.LogToFile(String.Format("Update list reading completed."));
                            }
                        }
                    }
                }
            }
            finally
            {
                Logger.IndentLevel--;
            }


            return newUpdates;
        }

        /// <summary>
        /// Lists the files directly in ApplicationPath with their folder, creation time and last
        /// write time. Subfolders are not searched, and .TXT and .LOG files are skipped, matched
        /// case-insensitively.
        /// </summary>
        private AutoUpdateCollection.FileListDataTable GetSoftwareFileList()
        {
            AutoUpdateCollection.FileListDataTable newFiles = new AutoUpdateCollection.FileListDataTable();

            string[] entries = Directory.GetFiles(AppContext.ApplicationPath, "*.*", SearchOption.TopDirectoryOnly);

            foreach (string entry in entries)
            {
                if (System.IO.Path.GetExtension(entry).ToUpper() == ".TXT" || System.IO.Path.GetExtension(entry).ToUpper() == ".LOG")
                    continue;

                DateTime creationTime = File.GetCreationTime(entry);
                DateTime writeTime = File.GetLastWriteTime(entry);
                string folder = Path.GetDirectoryName(entry);
                string fileName = Path.GetFileName(entry);

                newFiles.AddFileListRow(fileName, folder, creationTime, writeTime);
            }
            return newFiles;
        }

        #endregion

        #region AutoUpdate

        /// <summary>
        /// Returns true when the version file on the update server holds a number greater than this
        /// build's AUTO_UPDATE_VERSION. For example, a file reading 2.5 against a constant of 2.4
        /// returns true. Download and parse errors propagate to the caller.
        /// </summary>
        private bool IsNewAutoUpdateAvailable()
        {
            string remoteFile;
            string localFile;

            decimal availableVersion = decimal.Zero;

            try
            {
                Logger.IndentLevel++;

                Logger.LogToFile(String.Format("Downloading AutoUpdate version file..."));
                remoteFile = @"HOUpdates\AutoUpdate\AutoUpdate.version";
                localFile = Path.Combine(AppContext.ApplicationTempPath, "AutoUpdate.version");

                // The version file is placed in the temp path, and each call overwrites it with
                // the server copy.
                _downloader.Download(remoteFile, localFile, false);
                Logger.LogToFile(String.Format("AutoUpdate version downloaded successfully."));


                availableVersion = ReadAutoUpdateVersion(localFile);
                return availableVersion > AUTO_UPDATE_VERSION;

            }
            finally
            {
                Logger.IndentLevel--;
            }
        }

        /// <summary>
        /// Downloads the updater executable into the parent of ApplicationPath, sets the restart
        /// markers and asks the application to exit. Application.Exit returns to this method, so
        /// the finally block still runs and the caller continues until the message loop ends.
        /// </summary>
        private void DownLoadNewAutoUpdate()
        {
            string remoteFile;
            string localFile = "";
            try
            {
                Logger.IndentLevel++;
                remoteFile = @"HOUpdates\AutoUpdate\HOAutoUpdate2.exe";
                localFile = Path.Combine(Directory.GetParent(AppContext.ApplicationPath).FullName, "HOAutoUpdate2.exe");

                Logger.LogToFile(String.Format("Downloading AutoUpdate file..."));
                ShowStatus(String.Format("Downloading new Auto Update utility..."));

                _downloader.Download(remoteFile, localFile, false);
                Logger.LogToFile(String.Format("HOAutoUpdate2.exe downloaded successfully."));

                ShowStatus(String.Format("Auto Update utility downloaded successfully."));

                Logger.LogToFile(String.Format("Starting to read HOAutoUpdate2.exe from {0}...", localFile));


                // Both markers are set before exiting: the form's restart flag and a RESTART entry
                // in the AppDomain data.
                _applicationIsRestarting = true;
                AppDomain.CurrentDomain.SetData("RESTART", true);
                Application.Exit();
            }
            finally
            {
                Logger.IndentLevel--;
            }
        }

        /// <summary>
        /// Returns the first line of the version file as a decimal. A missing file or an empty
        /// first line throws with a specific message. decimal.Parse uses the current culture, so
        /// the decimal separator must match it or a FormatException is thrown.
        /// </summary>
        private decimal ReadAutoUpdateVersion(string versionFilePath)
        {
            if (!File.Exists(versionFilePath)) throw new Exception("TORDARIX AutoUpdate version information not found.");

            StreamReader verReader = File.OpenText(versionFilePath);
            string verNumber = verReader.ReadLine();
            verReader.Close();

            if (String.IsNullOrEmpty(verNumber)) throw new Exception("TORDARIX AutoUpdate version information is damaged.");

            return decimal.Parse(verNumber);
        }

        #endregion

        #region Directory removal

        /// <summary>
        /// Resets the attributes of the directory and of every file and subdirectory beneath it to
        /// Normal, so that read-only entries can be deleted. It sets attributes only and deletes
        /// nothing.
        /// </summary>
        public static void ForceRemoveReadonlyDirectory(string path)
        {
            // Ensure that the target doesn't have the readonly attribute set.
            var directory = new DirectoryInfo(path) { Attributes = FileAttributes.Normal };
            foreach (var info in directory.GetFileSystemInfos("*", SearchOption.AllDirectories))
            {
                info.Attributes = FileAttributes.Normal;
            }
        }

        /// <summary>
        /// Deletes a directory tree bottom-up. It first adds an Everyone full-control allow rule to
        /// the directory's ACL, inherited by child containers and objects, and clears the
        /// attributes of the whole subtree. It then deletes the files, recurses into each
        /// subdirectory and finally removes the directory itself. A failure at any step throws and
        /// leaves the rest of the tree in place.
        /// </summary>
        private void DeleteFileSystemInfo(FileSystemInfo fsi)
        {
            Logger.LogToFile("a. fsi Directory path: " + fsi.FullName.ToString());

            fsi.Attributes = FileAttributes.Normal;
            DirectoryInfo di = new DirectoryInfo(fsi.FullName);

            DirectorySecurity sec = di.GetAccessControl();


            // WorldSid is the well-known Everyone group. The rule is built fresh for each call, so
            // each level of the recursion adds it to its own directory.
            sec.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.FullControl,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));

            di.SetAccessControl(sec);

            // Runs on the whole subtree at each level, before any delete, so read-only files and
            // folders do not block File.Delete or Directory.Delete.
            ForceRemoveReadonlyDirectory(fsi.FullName);

            foreach (string f in Directory.GetFiles(fsi.FullName))
            {
                Logger.LogToFile("b. file to be deleted: " + f.ToString());

                File.Delete(f);
                Logger.LogToFile("c. file deleted: " + f.ToString());
            }
            // Subdirectories are removed through recursion, because Directory.Delete below is
            // non-recursive and needs the folder to be empty.
            foreach (string d in Directory.GetDirectories(fsi.FullName))
            {
                Logger.LogToFile("d. file to be deleted: " + d.ToString());
                DirectoryInfo dp = new DirectoryInfo(d);

                DeleteFileSystemInfo(dp);
                Logger.LogToFile("e. return to main DeleteFileSystemInfo: " + d.ToString());
            }

            Logger.LogToFile("f. fsi Directory is goint to be deleted: " + fsi.FullName.ToString());
            // By this point every file and subfolder has been removed, so the non-recursive delete
            // can succeed.
            Directory.Delete(fsi.FullName);

            Logger.LogToFile("g. fsi Directory deleted: " + fsi.FullName.ToString());
        }

        #endregion

        /// <summary>
        /// Writes the byte array to the named file. FileMode.Create overwrites any existing file,
        /// and closing the writer also closes the underlying stream.
        /// </summary>
        private void WriteToZipFile(byte[] bytes, string zipFileName)
        {
            FileStream fs = new FileStream(zipFileName, FileMode.Create, FileAccess.Write);
            BinaryWriter bw = new BinaryWriter(fs);
            bw.Write(bytes);
            bw.Close();
        }

        /// <summary>
        /// Extracts every entry of the archive to extractLocation, using the given overwrite
        /// policy. The using block disposes the archive once extraction ends or throws.
        /// </summary>
        private void Unzip(string zipFileToRead, string extractLocation, ExtractExistingFileAction fileAction)
        {
            using (ZipFile zip = ZipFile.Read(zipFileToRead))
            {
                zip.ExtractAll(extractLocation, fileAction);
            }
        }

    }
}
