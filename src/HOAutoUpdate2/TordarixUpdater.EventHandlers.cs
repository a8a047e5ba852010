/*
 * Event handlers of the update window. Each long action follows the same shape: it refuses to
 * start while _autoUpdateIsBusy is set, then sets the flag, disables its own description panel and
 * the other tab pages, and does the work in helper methods. A finally block then clears the flag
 * and re-enables the UI. Downloads go through the shared _downloader that the source radio buttons
 * choose, and _currentDownloadCaller routes its progress events to the software or dependency
 * progress bar. Some handlers chain into others through PerformClick: applying database updates
 * can start the software download, which then checks and downloads dependency files. Load locks
 * through _DAL and FormClosing unlocks; closing also restores folder sharing and offers to restart
 * stopped services.
 */
namespace HOAutoUpdate2
{
    using DevExpress.XtraEditors;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Resources;
    using System.Windows.Forms;

    public partial class TordarixUpdater : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Lists the database updates that apply to this installation. It first looks for a newer
        /// AutoUpdate and offers to download it. A failure in that first step is only logged.
        /// </summary>
        private void btnCheckForDBUpdates_Click(object sender, EventArgs e)
        {
            // The busy flag keeps the long-running handlers from overlapping. Every handler that
            // sets it clears it again in its finally block, so an early return or an exception
            // cannot leave it stuck.
            if (_autoUpdateIsBusy)
            {
                Program.ShowMessage(BUSYMESSAGE, MessageBoxIcon.Exclamation);
                return;
            }

            try
            {
                _autoUpdateIsBusy = true;
                Logger.LogSeparator();
                Logger.LogToFile("btnCheckForDBUpdates_Click");
                Logger.LogSeparator();

                pnlDBUpdateDescription.Enabled = false;

                // The current tab's name and false are passed here. EnableAllTabPages in the
                // finally block undoes this on every exit path.
                ChangeTabPagesEnabledState(this.tpUpdateDatabase.Name, false);

                // This nested try is needed so that an error from the version check or its
                // download is logged and swallowed, and CheckForDatabaseUpdates below still runs.
                try //Only if Auto Update version > current Auto Update version
                {
                    bool newAutoUpdateFound = IsNewAutoUpdateAvailable();
                    if (newAutoUpdateFound)
                    {
                        DialogResult result = Program.ShowMessage("A new version of Auto Update utility is available. Do you want to download it now?", MessageBoxIcon.Question, MessageBoxButtons.YesNo);
                        if (result == DialogResult.Yes) DownLoadNewAutoUpdate();
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex);
                }

                CheckForDatabaseUpdates();

            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                Program.ShowException("Error occured while getting updates from update server.", ex);
                // The return still runs the finally block, so the UI is re-enabled after an error
                // too.
                return;
            }
            finally
            {
                _autoUpdateIsBusy = false;

                // Hides the busy overlay on the Update Database tab in case it was left visible,
                // so the grid is usable again.
                pnlSystemBusy.Visible = false;
                pnlDBUpdateDescription.Enabled = true;
                EnableAllTabPages();

            }
        }

        /// <summary>
        /// Applies the ticked database updates. First it runs prerequisite checks for the selected
        /// versions that need them and lets the user cancel if any check failed. It then downloads
        /// and applies the updates, and the finally block compiles the schema if anything was
        /// applied. The steps after the finally block run only when the try block completed without
        /// returning. They stamp the date when every listed update was selected, start the software
        /// update on a version mismatch, and launch the web database updater when the web CP
        /// changed.
        /// </summary>
        private void btnDownloadAndApplyDBUpdates_Click(object sender, EventArgs e)
        {
            if (_autoUpdateIsBusy)
            {
                Program.ShowMessage(BUSYMESSAGE, MessageBoxIcon.Exclamation);
                return;
            }

            // Starts true; DownloadAndApplyDBUpdates can turn it off through its out parameter to
            // suppress the final "Update complete." message.
            bool showSuccessMessage = true;
            // Stays true only when every listed update is ticked. For example, with 5 rows listed
            // and 3 ticked, 5 > 3 sets it false and the date is not written below.
            bool updateDateInGatewayPackdef = true;
            try
            {
                _autoUpdateIsBusy = true;

                Logger.LogSeparator();
                Logger.LogToFile("btnDownloadAndApplyDBUpdates_Click");
                Logger.LogSeparator();

                ShowTab(0);

                pnlDBUpdateDescription.Enabled = false;

                ChangeTabPagesEnabledState(this.tpUpdateDatabase.Name, false);

                Logger.LogToFile("Checking if any update was selected...");
                // Filters on the int Selected column that the grid's check box column writes as 1
                // or 0.
                AutoUpdateCollection.UpdateListRow[] selectedUpdates =
                    (AutoUpdateCollection.UpdateListRow[])_availableDBUpdates.Select("Selected = 1");
                _selectedUpdateCount = selectedUpdates.Length;

                Logger.LogToFile("Getting all the update option list...");
                AutoUpdateCollection.UpdateListRow[] allUpdates =
                    (AutoUpdateCollection.UpdateListRow[])_availableDBUpdates.Select();

                // Any unticked row means a partial update, so the gateway date stamp after the
                // finally block is skipped.
                if (allUpdates.Length > _selectedUpdateCount)
                {
                    updateDateInGatewayPackdef = false;
                }


                if (_selectedUpdateCount > 0)
                {
                    Logger.LogToFile(string.Format("Total available updates = {0}. Selected updates = {1}. Proceeding to download...",
                        _availableDBUpdates.Rows.Count, _selectedUpdateCount));

                    Logger.LogToFile("Checking pre-requisites for the selected version..");

                    // Collects, across all selected versions, only the failed checks. Each row is
                    // filled from one CheckResult, so the dialog shows every failure in one list.
                    System.Data.DataTable finalPrereqTable = new DataTable();
                    finalPrereqTable.Columns.Add("Version", typeof(string));
                    finalPrereqTable.Columns.Add("Requirement", typeof(string));
                    finalPrereqTable.Columns.Add("StatusDisplay", typeof(string));
                    finalPrereqTable.Columns.Add("Details", typeof(string));
                    finalPrereqTable.Columns.Add("ShowButton", typeof(bool));
                    finalPrereqTable.Columns.Add("KBUrl", typeof(string));
                    finalPrereqTable.Columns.Add("ReqCode", typeof(string));
                    finalPrereqTable.Columns.Add("Status", typeof(int));

                    foreach (AutoUpdateCollection.UpdateListRow update in selectedUpdates)
                    {
                        // Only versions named in preReqCheckerList are checked. Selected versions
                        // that are not in it go straight to the download with no checks.
                        var exists = preReqCheckerList.Where(i => i == update.Version).ToArray();
                        if (exists.Length == 0)
                        {
                            continue;
                        }

                        PrerequisiteChecker chkMgr = new PrerequisiteChecker();
                        List<CheckResult> chkResults = chkMgr.PerformPreRequisiteChecks(update.Version);


                        // A Status of 0 counts as a failure here. Results with any other status
                        // are not shown and do not stop the update.
                        if (chkResults.Any(i => i.Status == 0))
                        {

                            var filteredResults = chkResults.Where(i => i.Status == 0);

                            foreach (CheckResult checkResult in filteredResults)
                            {
                                DataRow r = finalPrereqTable.NewRow();
                                // The version is stored in its unpadded form for display, while
                                // the check above uses the padded update.Version.
                                r["Version"] = GetUnpaddedVersion(update.Version);
                                r["ReqCode"] = checkResult.ReqCode;
                                r["Requirement"] = checkResult.Requirement;
                                r["StatusDisplay"] = checkResult.StatusDisplay;
                                r["Status"] = checkResult.Status;
                                r["Details"] = checkResult.Detail;
                                r["ShowButton"] = checkResult.ShowButton;
                                r["KBUrl"] = checkResult.KBurl;
                                finalPrereqTable.Rows.Add(r);
                            }
                        }
                    }

                    // The dialog appears only when at least one check failed. Cancel returns at
                    // once, which still runs the finally block but skips the date stamp, the
                    // software and web steps, and the success message. Any other result continues
                    // with the download.
                    if (finalPrereqTable.Rows.Count > 0)
                    {
                        PrerequsiteCheckDetails ckDetails = new PrerequsiteCheckDetails(finalPrereqTable);
                        
                        DialogResult dialogResult = ckDetails.ShowDialog();
                        // A form shown with ShowDialog is not disposed when it closes, so it is
                        // disposed here after its result has been read.
                        ckDetails.Dispose();
                        if (dialogResult == DialogResult.Cancel)
                            return;
                    }
                    

                    DownloadAndApplyDBUpdates(selectedUpdates, out showSuccessMessage);
                }
                else
                {
                    // Nothing was ticked. The panel and tabs are re-enabled here, and the finally
                    // block does the same again before the method returns.
                    Program.ShowMessage("No updates selected. Cannot proceed.", MessageBoxIcon.Exclamation);
                    pnlDBUpdateDescription.Enabled = true;
                    EnableAllTabPages();
                    return;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                Program.ShowException("Error occured while downloading or applying database updates.", ex);
                return;
            }
            finally
            {
                // Compiling runs whenever at least one update was applied, even when applying
                // stopped partway with an exception or after a cancel. It runs before the busy
                // flag is cleared.
                if (_appliedUpdatesCount > 0)
                    CompileSchema();

                _autoUpdateIsBusy = false;
                pnlDBUpdateDescription.Enabled = true;

                pnlSystemBusy.Visible = false;

                EnableAllTabPages();
            }

            // This point is reached only when the try block finished normally, so a cancel, an
            // empty selection or an error never writes the date.
            if (updateDateInGatewayPackdef)
            {
                Logger.LogSeparator();
                Logger.LogToFile("Updating gateway.packdef on btnDownloadAndApplyDBUpdates_Click");
                Logger.LogSeparator();
                _DAL.updateDateTimeDetail(DateTime.Now);
                Logger.LogSeparator();
                Logger.LogToFile("Updated gateway.packdef on btnDownloadAndApplyDBUpdates_Click");
                Logger.LogSeparator();
            }


            // The busy flag is already cleared at this point, so the Download handler on the
            // software tab is not refused. PerformClick runs that handler synchronously before the
            // web CP check below.
            if (_sw_db_Mismatch)
            {
                ShowTab(1);
                btnDownloadSW.PerformClick();
            }


            try
            {
                // When the web CP no longer matches its earlier value, WebDBUpdate.exe is started
                // from the application folder. WaitForExit then blocks this UI thread until that
                // program is closed.
                if (string.Compare(_oldWebCP, _webCP) != 0)
                {
                    string message = "HO update completed successfully but web database become incompatible with this HO update. As a result data synchronization will stop." +
                       "WebDBUpdater utility will open now. Please update the web and make it compatible to HO.";
                    Program.ShowMessage(message, MessageBoxIcon.Information);

                    System.Diagnostics.ProcessStartInfo processStart = new System.Diagnostics.ProcessStartInfo();
                    processStart.FileName = System.IO.Path.Combine(AppContext.ApplicationPath, "WebDBUpdate.exe");
                    System.Diagnostics.Process dbUpdaterProc = new System.Diagnostics.Process();
                    dbUpdaterProc.StartInfo = processStart;
                    dbUpdaterProc.Start();

                    Logger.LogToFile("WebDBUpdater started...");
                    dbUpdaterProc.WaitForExit();
                    Logger.LogToFile("WebDBUpdater exited.");
                }
            }
            catch (Exception ex)
            {
                // A failure to start the web updater is only logged, so the success message below
                // can still appear.
                Logger.LogToFile("Web database Updater cannot be started.\nReason:" + ex.Message + "\nData Synchronization cannot be performed now. Please try to start WebDBUpdater utility from Server Utility Dashboard.");
            }
            
            if (showSuccessMessage)
                Program.ShowMessage("Update complete.", MessageBoxIcon.Information);
        }

        /// <summary>
        /// Rebuilds the list of dependency files that need updating. The 'All files' box is passed
        /// on, so ticking it lists every file. Besides its own button, the dependency download and
        /// the software download also run it through PerformClick.
        /// </summary>
        private void btnCheckTPUpdates_Click(object sender, EventArgs e)
        {
            if (_autoUpdateIsBusy)
            {
                Program.ShowMessage(BUSYMESSAGE, MessageBoxIcon.Exclamation);
                return;
            }

            try
            {
                _autoUpdateIsBusy = true;
                Logger.LogSeparator();
                Logger.LogToFile("btnCheckTPUpdates_Click");
                Logger.LogSeparator();

                pnlApplyPatch.Enabled = false;

                ChangeTabPagesEnabledState(this.tpDownloadDependency.Name, false);

                if (this.chkTPFiles.Checked) CheckForDependencyFiles(true);
                else
                    CheckForDependencyFiles(false);

                // An empty result means nothing needs updating, and the progress label says so
                // instead of staying blank.
                if (_availableThirdPartyUpdates.Rows.Count == 0)
                {
                    lblDownloadTP.Text = "All dependency files are updated.";
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                Program.ShowException("Error occured while getting dependency file list from update server.", ex);
                return;
            }
            finally
            {
                _autoUpdateIsBusy = false;

                pnlApplyPatch.Enabled = true;

                EnableAllTabPages();
            }
        }

        /// <summary>
        /// Downloads and copies the listed dependency files through DownloadAndApplyDependency.
        /// When 'All files' is ticked, the list is rebuilt first so that every file is included.
        /// </summary>
        private void btnDownloadAndApplyThirdParty_Click(object sender, EventArgs e)
        {
            if (_autoUpdateIsBusy)
            {
                Program.ShowMessage(BUSYMESSAGE, MessageBoxIcon.Exclamation);
                return;
            }

            bool showSuccessMessage = true;

            try
            {
                Logger.LogSeparator();
                Logger.LogToFile("btnDownloadAndApplyThirdParty_Click");
                Logger.LogSeparator();

                // This check must run before the busy flag is set below. Otherwise the check
                // handler would see the flag and refuse with the busy message.
                if (this.chkTPFiles.Checked) this.btnCheckTPUpdates.PerformClick();

                _autoUpdateIsBusy = true;

                pnlApplyPatch.Enabled = false;

                ChangeTabPagesEnabledState(this.tpDownloadDependency.Name, false);

                DownloadAndApplyDependency(out showSuccessMessage);

            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                Program.ShowException("Error occured while updating dependency files from update server.", ex);
                return;
            }
            finally
            {
                _autoUpdateIsBusy = false;

                pnlApplyPatch.Enabled = true;

                EnableAllTabPages();
            }
        }

        private void TordarixUpdater_FormClosed(object sender, FormClosedEventArgs e)
        {

        }

        /// <summary>
        /// Handler of the Close button. Close raises FormClosing, which can still cancel the close.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// One handler serves all four source buttons. Unchecking a button also raises
        /// CheckedChanged, so a button that is losing its check returns early and only the newly
        /// checked one is processed. A sender that is not a RadioButton skips that test.
        /// </summary>
        private void radioButton_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rb = sender as RadioButton;
            if (rb != null)
                if (!rb.Checked)
                    return;

            try
            {
                string source = "";
                // Picks the downloader for the checked source. Only Mirror3 sets _awsDownload,
                // which changes the host written to the log below.
                if (rbtnFTPMirror1.Checked)
                {
                    _awsDownload = false;
                    _downloader = DownloadFactory.GetDownloader(DownloaderBase.DownloadSource.Mirror1);
                    source = FTPSources.MIRROR1.ToString();
                }
                else if (rbtnFTPMirror2.Checked)
                {
                    _awsDownload = false;
                    _downloader = DownloadFactory.GetDownloader(DownloaderBase.DownloadSource.Mirror2);
                    source = FTPSources.MIRROR2.ToString();
                }
                else if (rbtnFTPMirror3.Checked)
                {
                    _awsDownload = true;
                    _downloader = DownloadFactory.GetDownloader(DownloaderBase.DownloadSource.Mirror3);
                    source = FTPSources.MIRROR3.ToString();
                }
                else if (rbtnFTPIniFile.Checked)
                {
                    _awsDownload = false;
                    _downloader = DownloadFactory.GetDownloader(DownloaderBase.DownloadSource.IniFile);
                    source = FTPSources.INIFILE.ToString();
                }

                // When the factory returns no downloader, Mirror2 is checked. Setting Checked on a
                // button that was not checked raises CheckedChanged and re-enters this handler for
                // Mirror2.
                if (_downloader == null)
                {
                    rbtnFTPMirror2.Checked = true;
                    Logger.LogToFile(string.Format("Mirror in Use: MIRROR2, URL: ftp://update2.example"));
                }
                else
                {
                    var host = _awsDownload ? "https://update-files.s3.ap-south-1.amazonaws.com/" : _downloader.HostInUse;

                    Logger.LogToFile(string.Format("Mirror in Use: {0}, URL : {1}", source, host));
                }

                // The handler is removed before it is added, so it is attached only once even when
                // the same downloader instance comes back again. Removing a handler that was never
                // attached does nothing.
                _downloader.DownloadProgress -= new EventHandler<ProgressEventArgs>(_downloader_DownloadProgress);
                _downloader.DownloadProgress += new EventHandler<ProgressEventArgs>(_downloader_DownloadProgress);

                // The Tools tab shows the downloader's HostInUse, which can differ from the host
                // written to the log for Mirror3.
                lblCurrentFTPHostInUse.Text = _downloader.HostInUse;

                try
                {
                    // The FTPSource key is added when it is missing and overwritten otherwise. An
                    // error while saving is ignored, so the source switch itself still takes
                    // effect.
                    if (!AppContext.CurrentConfiguration.AppSettings.Settings.AllKeys.Contains("FTPSource")) AppContext.CurrentConfiguration.AppSettings.Settings.Add("FTPSource", source);
                    else AppContext.CurrentConfiguration.AppSettings.Settings["FTPSource"].Value = source;
                    AppContext.CurrentConfiguration.Save(ConfigurationSaveMode.Full);
                }
                catch (Exception)
                {
                }


            }
            catch (Exception ex)
            {
                Program.ShowMessage(string.Format("An error occured.\n\n{0}", ex.Message), MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the dependency files folder in the shell. With UseShellExecute set, a folder path
        /// is opened the way the shell opens folders. A path that does not exist gets a message
        /// instead.
        /// </summary>
        private void btnTPUpdatePath_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Directory.Exists(txtTPUpdatePath.Text))
                {
                    Program.ShowMessage("Folder does not exist.", MessageBoxIcon.Exclamation);
                    return;
                }

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = true;
                startInfo.FileName = txtTPUpdatePath.Text;
                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                Program.ShowMessage(string.Format("An error occured.\n\n{0}", ex.Message), MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Same pattern as the dependency folder button, for the database updates folder.
        /// </summary>
        private void btnDBUpdatePath_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Directory.Exists(txtDBUpdatePath.Text))
                {
                    Program.ShowMessage("Folder does not exist.", MessageBoxIcon.Exclamation);
                    return;
                }

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = true;
                startInfo.FileName = txtDBUpdatePath.Text;
                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                Program.ShowMessage(string.Format("An error occured.\n\n{0}", ex.Message), MessageBoxIcon.Error);
            }
        }

        private void btnSWUpdatePath_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Directory.Exists(txtSWUpdatePath.Text))
                {
                    Program.ShowMessage("Folder does not exist.", MessageBoxIcon.Exclamation);
                    return;
                }

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = true;
                startInfo.FileName = txtSWUpdatePath.Text;
                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                Program.ShowMessage(string.Format("An error occured.\n\n{0}", ex.Message), MessageBoxIcon.Error);
            }
        }

        private void btnScriptRunOutputPath_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Directory.Exists(txtScriptRunOutputPath.Text))
                {
                    Program.ShowMessage("Folder does not exist.", MessageBoxIcon.Exclamation);
                    return;
                }

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.UseShellExecute = true;
                startInfo.FileName = txtScriptRunOutputPath.Text;
                Process.Start(startInfo);
            }
            catch (Exception ex)
            {
                Program.ShowMessage(string.Format("An error occured.\n\n{0}", ex.Message), MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Converts byte counts into a percentage for the bar of the current caller. For example,
        /// 3,500 of 10,000 bytes gives 0.35, which rounds to 35. Once the downloaded count reaches
        /// the total, the bar is set to exactly 100. Callers other than SoftwareUpdate and
        /// ThirdPartyLoose, such as the block list, move no bar. A BytesToDownload of 0 throws in
        /// the decimal division, and the empty catch drops that event.
        /// </summary>
        private void _downloader_DownloadProgress(object sender, ProgressEventArgs e)
        {
            try
            {
                Decimal entireProgress = ((Decimal)e.BytesDownloaded / (Decimal)e.BytesToDownload);
                if (e.BytesDownloaded >= e.BytesToDownload)
                {
                    if (_currentDownloadCaller == DownloadCaller.SoftwareUpdate) SetDownloadProgressBar(100, "", e);
                    if (_currentDownloadCaller == DownloadCaller.ThirdPartyLoose) SetTPDownloadProgressBar(100, "", e);
                }
                else
                {
                    if (_currentDownloadCaller == DownloadCaller.SoftwareUpdate) SetDownloadProgressBar((int)Math.Round(entireProgress * 100, 0), "", e);
                    if (_currentDownloadCaller == DownloadCaller.ThirdPartyLoose) SetTPDownloadProgressBar((int)Math.Round(entireProgress * 100, 0), "", e);
                }
            }
            catch (Exception)
            {
            }
        }

        private void zipFile_ExtractProgress(object sender, Ionic.Zip.ExtractProgressEventArgs e)
        {
            try
            {
                // Keeps the software apply bar at its current value and only changes the text to
                // the entry being extracted.
                SetApplyProgressBar(this.pgrApplySW.Value, string.Format("Extracting file {0}...", e.CurrentEntry.FileName));
            }
            catch (Exception)
            {
            }
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Shows the right-hand panel that belongs to the newly selected tab.
            ShowDescriptionPanel();
        }

        /// <summary>
        /// Runs every time the window is about to close, unless the application is restarting. If
        /// an action is running, it asks for confirmation and can cancel the close. It then
        /// restores folder sharing if this session removed it. If any service is stopped, it offers
        /// to switch to the services tab and cancels the close when the user agrees. The finally
        /// block unlocks only when the close goes ahead.
        /// </summary>
        private void TordarixUpdater_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (!_applicationIsRestarting)
                {
                    bool terminateApplication = false;
                    if (_autoUpdateIsBusy)
                    {
                        DialogResult confirm = Program.ShowMessage("AutoUpdate is busy performing an action." +
                            "Terminating the process at this stage may leave the system in an unstable state.\n\n" +
                            "Do you want to cancel the current operation and exit?",
                            MessageBoxIcon.Exclamation, MessageBoxButtons.YesNo);

                        // Answering No keeps the window open, and the running action carries on.
                        if (confirm == DialogResult.No)
                        {
                            e.Cancel = true;
                            return;
                        }

                        // The process is forced to end only if the action is still marked busy
                        // after the question was answered.
                        if (_autoUpdateIsBusy)
                            terminateApplication = true;
                    }

                    string errorMessage = string.Empty;
                    // Sharing that was stopped during this session is put back when it no longer
                    // exists. Errors are logged so that they do not block the close.
                    if (_isFolderShareRemoved)
                    {
                        try
                        {
                            bool shareExists = Utility.IsFolderShared(_sharedPath, out errorMessage);
                            if (!shareExists)
                                Utility.CreateShare(_shareName, _sharedPath);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogError(ex);
                        }
                    }

                    // Reloads the service list so that the stopped check below sees their current
                    // state.
                    GetServices();

                    if (_services.Select("Status = 'Stopped'").Length != 0)
                    {
                        string message = string.Format("One or more Services are found stopped. If you wish to start the service(s)" +
                            "you need to go to 'Services and Processes' tab, select the service(s) and start it. \n\n" +
                            "Do you wish to start the service(s)?");

                        DialogResult confirmStartServices = Program.ShowMessage(message, MessageBoxIcon.Question, MessageBoxButtons.YesNo);
                        if (confirmStartServices == DialogResult.Yes)
                        {
                            // Index 4 is the "Services and Processes" tab in the designer's tab
                            // order.
                            if (this.tabControl1.SelectedIndex != 4)
                                this.tabControl1.SelectedIndex = 4;

                            try
                            {
                                // Any download still running is aborted. An error from the abort
                                // is ignored because the close is cancelled either way.
                                _downloader.Abort();
                            }
                            catch
                            {
                            }

                            e.Cancel = true;
                            return;
                        }
                    }

                    // Environment.Exit ends the process at once. The finally block below does not
                    // run on this path.
                    if (terminateApplication)
                        Environment.Exit(0);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
            finally
            {
                // The unlock pairs with the lock taken in TordarixUpdater_Load, and it runs only
                // when the close was not cancelled. _licenseCheckDone is reset in either case.
                if (!e.Cancel)
                    _DAL.LockUnlockTORDARIX(false);
                _licenseCheckDone = false;
            }
        }

        /// <summary>
        /// Runs a SQL script through SQL*Plus against the current database and decides success from
        /// a status value in the database. Exceptions propagate to the caller after the indent
        /// level is restored.
        /// </summary>
        private void RunSQLScript(string patchFilePath, string outputPath)
        {
            try
            {
                Logger.IndentLevel++;

                Logger.LogToFile("Setting DBUpdateStatus zero (0)...");
                // The status is set to 0 before the run. Only a value of 1 read back afterwards
                // counts as success, so the script itself has to set it.
                _DAL.ResetDBPatchRunStatus_Local();

                string dataSource;
                string userId;
                string password;
                string systemPassword;

                // Data source, user and password come from the application connection string. Only
                // the password is taken from the system connection string.
                global::Oracle.ManagedDataAccess.Client.OracleConnectionStringBuilder builder = new global::Oracle.ManagedDataAccess.Client.OracleConnectionStringBuilder(_DAL.GetCurrentDBConnectionString());
                dataSource = Convert.ToString(builder.DataSource);
                userId = Convert.ToString(builder.UserID);
                password = Convert.ToString(builder.Password);

                builder = new global::Oracle.ManagedDataAccess.Client.OracleConnectionStringBuilder(_DAL.GetCurrentSystemConnectionString());
                systemPassword = Convert.ToString(builder.Password);

                Logger.LogToFile("Running script '" + patchFilePath + "'...");
                // The output file goes into the output folder and is named after the script plus a
                // timestamp, as in Fix_ScriptOutput_<ddMMMyyyy_HH_mm_ss>.txt for Fix.sql.
                outputPath = Path.Combine(outputPath, Path.GetFileNameWithoutExtension(patchFilePath) + "_ScriptOutput_" + DateTime.Now.ToString("ddMMMyyyy_HH_mm_ss") + ".txt");
                // The '@' command runs the script and passes system password, user, password, data
                // source and output path as its positional parameters &1 to &5.
                string patchRunCmd = string.Format("@\"{0}\" {1} {2} {3} {4} \"{5}\"", patchFilePath, systemPassword, userId, password, dataSource, outputPath);
                

                ProcessStartInfo startInfo = new ProcessStartInfo();

                startInfo.FileName = Path.Combine(AppContext.OracleUtilityPath, "SQLPlus.exe");
                startInfo.UseShellExecute = false;
                startInfo.RedirectStandardInput = true;
                Process patchUtility = new Process();
                patchUtility.StartInfo = startInfo;
                patchUtility.Start();
                // The first line of input is the user/password@datasource connect string, and the
                // script command follows it.
                patchUtility.StandardInput.WriteLine(string.Format("{0}/{1}@{2}", userId, password, dataSource));
                patchUtility.StandardInput.WriteLine(patchRunCmd);
                // Closing standard input ends the session's input, so SQL*Plus can finish and
                // WaitForExit returns.
                patchUtility.StandardInput.Close();

                Logger.LogToFile("Waiting for script completion...");
                patchUtility.WaitForExit();
                patchUtility.Close();
                Logger.LogToFile("Script run complete.");

                // Any status other than 1, including the 0 set at the start, is treated as a
                // failed run.
                int patchStatus = _DAL.GetDBPatchRunStatus_Local();
                if (patchStatus == 1)
                {
                    Logger.LogToFile("Script completed successfully.");
                }
                else
                {
                    Logger.LogToFile("Script completed with ERRORS.");
                    throw new Exception("Errors were encountered while running the script. Please see the log file for detail.");
                }
            }
            finally
            {
                Logger.IndentLevel--;
            }
        }

        private void pnlBottom_Resize(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Every resize puts the window back to 900 x 600 and the right panel back to 225 wide,
        /// then re-shows the panel for the selected tab.
        /// </summary>
        private void TordarixUpdater_Resize(object sender, EventArgs e)
        {
            this.Size = new Size(900, 600);
            pnlRight.Width = 225;
            ShowDescriptionPanel();
            this.StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// Downloads and applies the software update, then refreshes the shown versions. When that
        /// fails, the log file is opened in Notepad instead of showing an error dialog, and the
        /// dependency step is skipped. On success it checks the dependency files after the busy
        /// flag is cleared. If any file is listed, it switches to that tab and downloads them.
        /// </summary>
        private void btnDownloadAndApplySW_Click(object sender, EventArgs e)
        {
            bool completeSuccessMessage = true;

            if (_autoUpdateIsBusy)
            {
                Program.ShowMessage(BUSYMESSAGE, MessageBoxIcon.Exclamation);
                return;
            }

            try
            {
                _autoUpdateIsBusy = true;
                Logger.LogSeparator();
                Logger.LogSeparator();

                pnlSWUpdateDescription.Enabled = false;

                ChangeTabPagesEnabledState(this.tpUpdateSoftware.Name, false);

                DownloadAndApplySoftware(out completeSuccessMessage);

                RefreshVersions(false);
            }
            catch (Exception)
            {
                try
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.UseShellExecute = true;
                    startInfo.FileName = "Notepad.exe";
                    startInfo.Arguments = Logger.LogFilePath;
                    Process.Start(startInfo);
                }
                catch (Exception exc)
                {
                    Program.ShowMessage("Error occured while trying to open log file.\n\n" + exc.Message, MessageBoxIcon.Exclamation);
                }

                return;
            }
            finally
            {
                _autoUpdateIsBusy = false;
                pnlSWUpdateDescription.Enabled = true;

                EnableAllTabPages();
            }

            // PerformClick runs the check synchronously, so the row count read on the next line is
            // already up to date.
            btnCheckTPUpdates.PerformClick();
            if (_availableThirdPartyUpdates.Rows.Count > 0)
            {
                ShowTab(2);
                btnDownloadTP.PerformClick();
            }
        }

        /// <summary>
        /// Applies the same value to both the response and the action timeout of the current
        /// downloader. The control keeps the value between 1 and 3600, starting at 600. The value
        /// is saved under AutoUpdateTimeout, and a save error is shown without undoing the new
        /// timeouts.
        /// </summary>
        private void nudTimeout_Validated(object sender, EventArgs e)
        {
            this._downloader.ResponseTimeout = Convert.ToInt32(nudTimeout.Value);
            this._downloader.ActionTimeout = Convert.ToInt32(nudTimeout.Value);

            try
            {
                if (!AppContext.CurrentConfiguration.AppSettings.Settings.AllKeys.Contains("AutoUpdateTimeout"))
                    AppContext.CurrentConfiguration.AppSettings.Settings.Add("AutoUpdateTimeout", Convert.ToInt32(nudTimeout.Value).ToString());
                else
                    AppContext.CurrentConfiguration.AppSettings.Settings["AutoUpdateTimeout"].Value = Convert.ToInt32(nudTimeout.Value).ToString();
                AppContext.CurrentConfiguration.Save(ConfigurationSaveMode.Full);
            }
            catch (Exception ex)
            {
                Program.ShowMessage("Timeout value could not be saved.\n\n" + ex.Message, MessageBoxIcon.Error, MessageBoxButtons.OK);
            }
        }

        /// <summary>
        /// Checks for a newer AutoUpdate on demand. Unlike the check inside
        /// btnCheckForDBUpdates_Click, it reports when none is found and shows errors. It disables
        /// the database tab's panel and passes that tab's name.
        /// </summary>
        private void lnkCheckNewAutoUpdate_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (_autoUpdateIsBusy)
            {
                Program.ShowMessage(BUSYMESSAGE, MessageBoxIcon.Exclamation);
                return;
            }

            try
            {
                _autoUpdateIsBusy = true;

                pnlDBUpdateDescription.Enabled = false;

                ChangeTabPagesEnabledState(this.tpUpdateDatabase.Name, false);

                bool newAutoUpdateFound = IsNewAutoUpdateAvailable();
                if (newAutoUpdateFound)
                {
                    DialogResult result = Program.ShowMessage("A new version of Auto Update utility is available. Do you want to download it now?", MessageBoxIcon.Question, MessageBoxButtons.YesNo);
                    if (result == DialogResult.Yes) DownLoadNewAutoUpdate();
                }
                else
                {
                    Program.ShowMessage("No new update found.", MessageBoxIcon.Information, MessageBoxButtons.OK);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                Program.ShowException("Error occured while checking for new Auto Update utility.", ex);
                return;
            }
            finally
            {
                _autoUpdateIsBusy = false;
                pnlSystemBusy.Visible = false;

                pnlDBUpdateDescription.Enabled = true;
                EnableAllTabPages();

            }


        }

        /// <summary>
        /// Downloads the block list into the temp folder and compares each non-empty line with this
        /// installation's serial number. The first field is split off at '|' and compared, trimmed
        /// and case-insensitively. A line with only the serial, such as "ABC123", blocks the
        /// installation fully, shows a message and stops. A longer line, such as "abc123|x", sets
        /// blocked, adds "x" to _vendorLockedVersion and keeps scanning. Any error, including a
        /// failed download, is only logged and leaves blocked as set so far.
        /// </summary>
        private void CheckForBlockedInstallation(out bool blocked)
        {
            blocked = false;
            try
            {
                Logger.LogToFile(string.Format("Downloading block list..."));
                ShowStatus(string.Format("Downloading block list..."));

                string strBlockListPath;
                string remoteFilePath = "HOUpdates\\BlockList.lst";
                strBlockListPath = Path.Combine(AppContext.ApplicationTempPath, "BlockList.lst");

                // The BlockList caller makes the progress handler leave both progress bars alone
                // during this download.
                _currentDownloadCaller = DownloadCaller.BlockList;
                _downloader.Download(remoteFilePath, strBlockListPath, false);

                Logger.LogToFile(string.Format("Block list downloaded successfully."));
                ShowStatus(string.Format("Block list downloaded successfully."));


                string serialNo = _DAL.GetSWSerialNo();
                string line = "";
                using (StreamReader sr = new StreamReader(strBlockListPath))
                {
                    while ((line = sr.ReadLine()) != null)
                    {
                        if (string.IsNullOrEmpty(line))
                        {
                            continue;
                        }

                        string[] items = line.Split('|');
                        string block = items[0];
                        if (serialNo.ToUpper() == block.Trim().ToUpper())
                        {
                            if (items.Length == 1)
                            {
                                blocked = true;
                                Program.ShowMessage(string.Format("This installation (Serial: '{0}') has been blocked from recieving updates." +
                                   "\nPlease contact your Account Manager.", serialNo), MessageBoxIcon.Exclamation);
                                return;
                            }
                            else if (items.Length > 1)
                            {
                                blocked = true;
                                _vendorLockedVersion.Add(items[1]);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogToFile(ex.Message);
            }
        }

        /// <summary>
        /// Takes the lock that FormClosing releases and sets the warning text shown while folder
        /// sharing is active. If anything here fails, the exception is shown and the process exits.
        /// </summary>
        private void TordarixUpdater_Load(object sender, EventArgs e)
        {
            try
            {
                _DAL.LockUnlockTORDARIX(true);

                string sharedModeAdditionalMessage = "Folder sharing is found enabled for access from TORDARIX Workstations. AutoUpdate will encounter errors while updating files if files are open from workstations through the folder share." +
                Environment.NewLine + "Before updating, please stop folder sharing by clicking the 'Stop Folder Sharing' link below. Once AutoUpdate is complete, folder sharing will be resumed for you automatically.";
                this.lblSharedModeActive.Text = (sharedModeAdditionalMessage);
            }
            catch (Exception ex)
            {
                Program.ShowException(ex);
                Environment.Exit(0);
            }

            this.StartPosition = FormStartPosition.CenterScreen;
            this.Size = new Size(900, 600);
        }

        /// <summary>
        /// A cancelled dialog leaves FileName empty, which clears the text box. Any file type can
        /// be chosen; the extension is checked when Apply is clicked.
        /// </summary>
        private void btnCustomPatchBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.ShowDialog();

                this.txtCustomPatch.Text = openFileDialog.FileName;
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Problem opening the file. Reason:" + Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        /// Runs the chosen patch through RunSQLScript and writes the output into the script output
        /// folder shown on the Tools tab. The path must end in ".sql" or ".SQL", so a mixed case
        /// such as ".Sql" is refused. A failed run reaches the catch below and is shown as an
        /// error.
        /// </summary>
        private void btnApplyCustomPatch_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.LogSeparator();
                Logger.LogToFile("btnApplyCustomPatch_Click");
                Logger.LogSeparator();

                if (!string.IsNullOrEmpty(this.txtCustomPatch.Text))
                {
                    if (!this.txtCustomPatch.Text.EndsWith(".sql") && !this.txtCustomPatch.Text.EndsWith(".SQL"))
                    {
                        Program.ShowMessage("Please select .sql file.", MessageBoxIcon.Error);
                        return; 
                    }
                    RunSQLScript(this.txtCustomPatch.Text, this.txtScriptRunOutputPath.Text);
                    Logger.LogToFile("Custom patch successfully executed.");

                    Program.ShowMessage("Custom patch successfully executed.", MessageBoxIcon.Information);
                }
                else
                {
                    Program.ShowMessage("Please select a custom patch.", MessageBoxIcon.Error);
                }
            }
            catch(Exception ex)
            {
                Logger.LogError(ex);
                Program.ShowException("Error occured while running custom patch.", ex);
            }
        }

        /// <summary>
        /// Sets Selected to 1 or 0 on every service row, matching the grid's check box TrueValue
        /// and FalseValue.
        /// </summary>
        private void chkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                foreach (AutoUpdateCollection.ServicesRow service in this._services)
                {
                    service.Selected = chkSelectAll.Checked ? 1 : 0;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
        }

        /// <summary>
        /// Starts each ticked service that is installed, and marks its row "Running" only when
        /// StartService reports success. Services that are not installed are skipped without a
        /// message. DoEvents lets the grid repaint between services.
        /// </summary>
        private void btnStartService_Click(object sender, EventArgs e)
        {
            try
            {
                Logger.IndentLevel++;
                Logger.LogSeparator();
                Logger.LogToFile("btnStartService_Click");
                Logger.LogSeparator();

                if (this._services.Select("Selected = 1").Length == 0)
                {
                    Program.ShowMessage("Please select a service first.", MessageBoxIcon.Error);
                    // This return still runs the finally block, which undoes the indent added
                    // above.
                    return;
                }

                foreach (AutoUpdateCollection.ServicesRow service in this._services.Select("Selected = 1"))
                {

                    if (IsServiceInstalled(service.ServiceName))
                    {
                        Logger.LogToFile("Starting service: " + service.ServiceName);

                        if (StartService(service.ServiceName)) service.Status = "Running";
                    }

                    Application.DoEvents();
                }

            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
            }
            finally
            {
                Logger.IndentLevel--;
            }
        }
    }
}
