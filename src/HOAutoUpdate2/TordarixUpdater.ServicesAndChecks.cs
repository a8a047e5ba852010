/*
 * Runs the maintenance checks and actions of the updater form. A support-licence check gates
 * updates and records its success in _licenseCheckDone and _licenseExpiryDate. Other actions look
 * for a migration SQL patch on the update server, recompile the schema, sync the OLAP schema, stop
 * services, kill processes, and share or unshare the install folder. Several methods raise
 * Logger.IndentLevel inside a try and lower it in finally, so the level returns even after an
 * early return or an exception. The folder-share handlers use _sharedPath and _shareName, which
 * ShowFolderShareState sets and the create and remove links then read.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace HOAutoUpdate2
{
    public partial class TordarixUpdater
    {
        /// <summary>
        /// Feature whose expiry the TORDARIX licensing service reports as the support expiry
        /// </summary>
        private const string SUPPORT_FEATURE_CODE = "SUPPORT";

        #region Licence

        /// <summary>
        /// Asks the TORDARIX licensing service for the support expiry; updates are allowed only while support is valid
        /// </summary>
        private bool CanApplicationBeUpdated(bool licenseCheckDone)
        {
            // Returning true at once lets a caller skip the service call after an earlier success,
            // which this method records in _licenseCheckDone below.
            if (licenseCheckDone)
                return true;

            try
            {
                // The increment sits inside the try, so the finally always undoes exactly this
                // increment, including on each early return false below.
                Logger.IndentLevel++;
                Logger.LogToFile("Checking support expiry...");

                DataSet dsLicenseSetting = _DAL.GetLicenseDetails();
                // Only the first row of the first table is read. No table or no row means the
                // service settings are absent, and the check fails rather than letting the update
                // through.
                if (dsLicenseSetting.Tables.Count == 0 || dsLicenseSetting.Tables[0].Rows.Count == 0)
                {
                    Program.ShowMessage("TORDARIX licensing service settings are not found in the database. Update cannot proceed.", MessageBoxIcon.Error);
                    return false;
                }

                DataRow setting = dsLicenseSetting.Tables[0].Rows[0];
                // The returned text is either a date or, as the message below shows, a reason that
                // is displayed to the user; the TryParse that follows tells the two apart.
                string expiry = GetLicenseExpiryM(SUPPORT_FEATURE_CODE, Convert.ToString(setting["ServerName"]), Convert.ToString(setting["Port"]),
                    Convert.ToString(setting["Domain"]), Convert.ToString(setting["UserName"]), Convert.ToString(setting["Password"]));

                DateTime expiryDate;
                // Parsing uses the invariant culture, so numeric dates are read month first, and a
                // day-first string whose day is above 12 fails and blocks the update.
                if (!DateTime.TryParse(expiry, CultureInfo.InvariantCulture, DateTimeStyles.None, out expiryDate))
                {
                    Logger.LogToFile("Support expiry could not be verified: " + expiry);
                    Program.ShowMessage("Support expiry could not be verified. Update cannot proceed.\n\nReason: " + expiry, MessageBoxIcon.Error);
                    return false;
                }

                // The expiry is stored before the grace check, so it is kept even when that check
                // fails.
                _licenseExpiryDate = expiryDate;
                // Support still passes during the grace period: with a grace of 30 days, an input
                // date 30 days after expiry passes and 31 days after fails, since only a date
                // strictly later than expiry plus grace is rejected.
                if (expiryDate.AddDays(_expiryDateGracePeriod) < _inputDate)
                {
                    Logger.LogToFile("Support expired on " + expiryDate.ToString(AppContext.ShortDateFormat));
                    Program.ShowMessage(string.Format("Support for this installation expired on {0}. Update cannot proceed.\n\nPlease contact your Account Manager.",
                        expiryDate.ToString(AppContext.ShortDateFormat)), MessageBoxIcon.Error);
                    return false;
                }

                Logger.LogToFile("Support is valid till " + expiryDate.ToString(AppContext.ShortDateFormat));
                // Only this success path sets the flag; every failure returns false with it
                // unchanged, so a later call queries the service again.
                _licenseCheckDone = true;
                return true;
            }
            finally
            {
                Logger.IndentLevel--;
            }
        }

        #endregion

        #region Database Updates

        /// <summary>
        /// Looks on the update server for a migration patch '&lt;current DB version&gt;_&lt;target version&gt;.SQL'
        /// </summary>
        private bool CheckForMigrationPatch(out string fileName)
        {
            fileName = string.Empty;
            try
            {
                Logger.IndentLevel++;

                // A file matches when its name starts with the padded current data version plus an
                // underscore and ends in .SQL, whatever target version follows the underscore.
                string prefix = GetPaddedVersion(_dataVersion) + "_";
                string[] migrationPatches;
                // A listing error is logged and answered as false, the same result as when no
                // patch matches.
                try
                {
                    migrationPatches = _downloader.GetFileList(@"HOUpdates\Migration");
                }
                catch (Exception ex)
                {
                    Logger.LogToFile("Migration patch list could not be read: " + ex.Message);
                    return false;
                }

                foreach (string patch in migrationPatches)
                {
                    // Entries may carry a path with either separator, and only the text after the
                    // last one is kept. For a bare name LastIndexOfAny gives -1, so the substring
                    // starts at 0.
                    string name = patch.Substring(patch.LastIndexOfAny(new char[] { '/', '\\' }) + 1).Trim();
                    // The first match in the server's listing order wins; any later patch with the
                    // same prefix is not considered.
                    if (name.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && name.EndsWith(".SQL", StringComparison.OrdinalIgnoreCase))
                    {
                        Logger.LogToFile(string.Format("Migration patch '{0}' found.", name));
                        // Only the bare file name is returned, not the folder. fileName stays
                        // empty whenever false is returned.
                        fileName = name;
                        return true;
                    }
                }
                return false;
            }
            finally
            {
                Logger.IndentLevel--;
            }
        }

        /// <summary>
        /// Recompiles the schema's objects after patches were applied
        /// </summary>
        private void CompileSchema()
        {
            try
            {
                Logger.IndentLevel++;
                Logger.LogToFile("Compiling schema...");
                // DBMS_UTILITY.COMPILE_SCHEMA is Oracle's procedure for recompiling a schema's
                // objects; passing USER targets the connected account's own schema.
                _DAL.Execute_Local("CALL DBMS_UTILITY.COMPILE_SCHEMA(USER)");
                Logger.LogToFile("Schema compiled.");
            }
            catch (Exception ex)
            {
                // The failure is logged and swallowed, so the caller carries on as if compilation
                // had succeeded.
                Logger.LogToFile("Schema could not be compiled.");
                Logger.LogError(ex);
            }
            finally
            {
                Logger.IndentLevel--;
            }
        }

        private void dgvUpdates_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Header clicks (row -1) and clicks outside the select column are ignored.
            if (e.RowIndex < 0 || e.ColumnIndex != collSelect.Index)
                return;

            // Ending the grid edit and then the binding-source edit pushes the checkbox value into
            // the bound row, so Selected below holds the state after the click.
            dgvUpdates.EndEdit();
            bsUpdates.EndEdit();

            AutoUpdateCollection.UpdateListRow update = (AutoUpdateCollection.UpdateListRow)((DataRowView)dgvUpdates.Rows[e.RowIndex].DataBoundItem).Row;
            // Selected is an integer flag where 1 means ticked; either helper is given this row's
            // version.
            if (update.Selected == 1)
                MarkUpdatesUpto(update.Version);
            else
                UnmarkUpdatesUpto(update.Version);

            // The selection is recounted from the whole table rather than adjusted by one, so rows
            // that the helpers changed are counted too.
            _selectedUpdateCount = _availableDBUpdates.Select("Selected = 1").Length;
        }

        private void btnOLAPDBUpdate_Click(object sender, EventArgs e)
        {
            // The busy flag stops this from starting while another update runs; it is set below
            // and cleared in finally whatever the outcome.
            if (_autoUpdateIsBusy)
            {
                Program.ShowMessage(BUSYMESSAGE, MessageBoxIcon.Exclamation);
                return;
            }

            try
            {
                _autoUpdateIsBusy = true;
                Logger.LogSeparator();
                Logger.LogToFile("btnOLAPDBUpdate_Click");
                Logger.LogSeparator();

                // The description panel and the other tab pages are disabled for the duration of
                // the sync, and the finally re-enables them even after an error.
                pnlDBUpdateDescription.Enabled = false;

                ChangeTabPagesEnabledState(this.tpUpdateDatabase.Name, false);

                _DAL.SyncOLAPSchemaFromProduction();
                // Versions are reread after the sync so the form shows the state the sync
                // produced.
                RefreshVersions(false);

                Program.ShowMessage("OLAP database update complete.", MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                Program.ShowException("Error occured while updating OLAP database.", ex);
            }
            finally
            {
                _autoUpdateIsBusy = false;
                pnlDBUpdateDescription.Enabled = true;
                EnableAllTabPages();
            }
        }

        #endregion

        #region Services and Processes

        private void RefreshServicesAndProcesses()
        {
            // The three views are reloaded in turn; an exception from any of them skips the rest
            // and reaches btnRefreshAll_Click's handler.
            GetServices();
            GetRunningProcesses();
            ShowFolderShareState();
        }

        /// <summary>
        /// Returns the folder-qualified program file of a Windows service
        /// </summary>
        private string GetImagePath(string serviceName)
        {
            // The ImagePath value is read from the service's key under
            // HKLM\SYSTEM\CurrentControlSet\Services. An unknown service has no key and gives an
            // empty string.
            using (RegistryKey serviceKey = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + serviceName))
            {
                if (serviceKey == null)
                    return string.Empty;

                string imagePath = Convert.ToString(serviceKey.GetValue("ImagePath", string.Empty));
                // A quoted value keeps the text between the first two quotes, e.g. "C:\Svc\a.exe"
                // -k gives C:\Svc\a.exe. An unquoted value is cut after the first ".exe " to drop
                // its arguments; one with no ".exe " is kept whole.
                if (imagePath.StartsWith("\""))
                    imagePath = imagePath.Substring(1, imagePath.IndexOf('"', 1) - 1);
                else if (imagePath.IndexOf(".exe ", StringComparison.OrdinalIgnoreCase) > 0)
                    imagePath = imagePath.Substring(0, imagePath.IndexOf(".exe ", StringComparison.OrdinalIgnoreCase) + 4);
                // Variables such as %SystemRoot% in the stored value are expanded last.
                return Environment.ExpandEnvironmentVariables(imagePath);
            }
        }

        private void btnRefreshAll_Click(object sender, EventArgs e)
        {
            try
            {
                RefreshServicesAndProcesses();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                Program.ShowException("Error occured while loading services and processes.", ex);
            }
        }

        private void lnkStopService_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Logger.IndentLevel++;
                Logger.LogSeparator();
                Logger.LogToFile("lnkStopService_LinkClicked");
                Logger.LogSeparator();

                // The Selected = 1 query runs twice: once to reject an empty selection and once to
                // iterate.
                if (this._services.Select("Selected = 1").Length == 0)
                {
                    Program.ShowMessage("Please select a service first.", MessageBoxIcon.Error);
                    return;
                }

                foreach (AutoUpdateCollection.ServicesRow service in this._services.Select("Selected = 1"))
                {
                    // Services that are no longer installed are skipped without a message. A row's
                    // Status becomes Stopped only when StopService reports success.
                    if (IsServiceInstalled(service.ServiceName))
                    {
                        Logger.LogToFile("Stopping service: " + service.ServiceName);

                        if (StopService(service.ServiceName)) service.Status = "Stopped";
                    }

                    // Lets the form handle paint and input messages between services while this
                    // loop holds the UI thread.
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                // Errors here are only logged, so the user sees no message box, unlike the other
                // handlers.
                Logger.LogError(ex);
            }
            finally
            {
                Logger.IndentLevel--;
            }
        }

        private void lnkKillProcess_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // A missing current row, or one not bound to a DataRowView, counts as no
                // selection.
                if (grdProcesses.CurrentRow == null || !(grdProcesses.CurrentRow.DataBoundItem is DataRowView))
                {
                    Program.ShowMessage("Please select a process first.", MessageBoxIcon.Error);
                    return;
                }

                AutoUpdateCollection.RunningProcessesRow runningProcess = (AutoUpdateCollection.RunningProcessesRow)((DataRowView)grdProcesses.CurrentRow.DataBoundItem).Row;
                Logger.LogToFile(string.Format("Killing process {0} ({1})...", runningProcess.ProcessName, runningProcess.ProcessId));

                // The process is looked up by its stored id. If it has already ended,
                // GetProcessById throws ArgumentException and the catch reports it.
                using (Process process = Process.GetProcessById(runningProcess.ProcessId))
                {
                    process.Kill();
                    // Waits up to 10 seconds for the process to end. The list is reloaded either
                    // way, so after a timeout it may still show the process.
                    process.WaitForExit(10000);
                }

                GetRunningProcesses();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                Program.ShowException("Error occured while killing the process.", ex);
            }
        }

        #endregion

        #region Folder Sharing

        /// <summary>
        /// Shows whether the install folder is shared with the TORDARIX workstations
        /// </summary>
        private void ShowFolderShareState()
        {
            string errorMessage;
            // The shared path is reset to the install path on every call.
            _sharedPath = AppContext.InstallPath;
            bool shared = Utility.IsFolderShared(_sharedPath, out errorMessage);
            // An error from the share query is only logged, and the returned flag is still used
            // as-is.
            if (!string.IsNullOrEmpty(errorMessage))
                Logger.LogToFile("Folder share state could not be read: " + errorMessage);
            // _shareName changes only when the folder is shared; otherwise it keeps its last
            // value, which the create link reuses.
            if (shared)
                _shareName = Utility.GetShareName(_sharedPath);

            lblSharedModeActive.Visible = shared;
            lnkRemoveFolderShare.Visible = shared;
            lblSharedModeNonActive.Visible = !shared;
            lnkCreateFolderShare.Visible = !shared;
            // A shared folder is shown in UNC form, e.g. \\HOST\Share1 (C:\App) for share Share1
            // on machine HOST; otherwise only the local path is shown.
            lblSharePath.Text = shared ? string.Format("\\\\{0}\\{1} ({2})", Environment.MachineName, _shareName, _sharedPath) : _sharedPath;
        }

        private void lnkRemoveFolderShare_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Logger.LogToFile(string.Format("Stopping folder sharing of '{0}'...", _sharedPath));
                // _shareName is the one found by the last ShowFolderShareState call that saw the
                // folder shared.
                Utility.RemoveShare(_shareName);
                // The flag records the removal; the call after it refreshes the labels from the
                // actual share state.
                _isFolderShareRemoved = true;
                ShowFolderShareState();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                Program.ShowException("Error occured while stopping folder sharing.", ex);
            }
        }

        private void lnkCreateFolderShare_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // With no earlier share name, the folder's own name is used. Trailing separators
                // are trimmed first so GetFileName does not return empty: C:\App\ gives App.
                if (string.IsNullOrEmpty(_shareName))
                    _shareName = Path.GetFileName(_sharedPath.TrimEnd(Path.DirectorySeparatorChar));

                Logger.LogToFile(string.Format("Sharing folder '{0}' as '{1}'...", _sharedPath, _shareName));
                Utility.CreateShare(_shareName, _sharedPath);
                _isFolderShareRemoved = false;
                ShowFolderShareState();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex);
                Program.ShowException("Error occured while sharing the folder.", ex);
            }
        }

        #endregion
    }
}
