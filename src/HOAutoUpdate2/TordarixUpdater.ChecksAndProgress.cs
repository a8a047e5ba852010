/*
 * Implements the update form's folder copying, progress display and update discovery, all running
 * synchronously on the UI thread. Each step calls Application.DoEvents so labels and bars can
 * repaint between steps. CheckForDatabaseUpdates may download and run a migration patch, then
 * downloads the update list and binds the applicable rows to the grid. CheckForDependencyFiles
 * fills _availableThirdPartyUpdates from the dependency list, and CopyThirdPartyAssemblies later
 * copies those rows from the download folder into the install folder. The progress helpers come in
 * pairs: a Reset call sets the maximum and zeroes the bar, then Set calls or Value++ advance it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.IO.Compression;
using Microsoft.Practices.EnterpriseLibrary.Data;
using HOAutoUpdate2.Oracle;
using System.ServiceProcess;
using System.ServiceModel;
using Ionic.Zip;

namespace HOAutoUpdate2
{
	public partial class TordarixUpdater : DevExpress.XtraEditors.XtraForm
	{
		#region " SQLPLUS "

		/// <summary>
		/// Convenience overload that reports any launch failure as false instead of throwing.
		/// </summary>
		private bool IsSQLPlusAccessible()
		{
			return IsSQLPlusAccessible(false);
		}

		/// <summary>
		/// Probes by launching SQLPlus.exe from AppContext.OracleUtilityPath through the shell and
		/// killing it straight away, so true means the process could be started. With
		/// throwException true the launch error goes to the caller; otherwise any exception becomes
		/// false.
		/// </summary>
		private bool IsSQLPlusAccessible(bool throwException)
		{
			// An unset utility path counts as inaccessible, and nothing is started.
			if (string.IsNullOrEmpty(AppContext.OracleUtilityPath)) return false;

			ProcessStartInfo startInfo = new ProcessStartInfo(Path.Combine(AppContext.OracleUtilityPath, "SQLPlus.exe"));
			startInfo.UseShellExecute = true;
			Process process = new Process();
			process.StartInfo = startInfo;
			try
			{
					// Start, Kill and Dispose share one try block, so a failure in Kill is also
					// treated as inaccessible, or rethrown.
					process.Start();
					process.Kill();
					process.Dispose();
				return true;
			}
			catch (Exception)
			{
				if (throwException) throw;
				return false;
			}
		}

		#endregion


		/// <summary>
		/// Mirrors every subdirectory and file under sourceFolder into destinationFolder and
		/// overwrites existing files. caller only chooses which label and progress bar show the
		/// work: the software stage or the dependency stage. Cancelling a failed copy throws and
		/// leaves the files copied so far in place.
		/// </summary>
		private void CopyFolder(string sourceFolder, string destinationFolder, CopyFolderCaller caller)
		{
			try
			{
				Logger.IndentLevel++;

				// Offset past the source folder and its separator, which assumes sourceFolder has
				// no trailing separator. Example: "C:\dl" has length 5, so the offset is 6, and
				// "C:\dl\bin\a.dll".Substring(6) gives "bin\a.dll", which is then combined with
				// destinationFolder.
				int sourceFolderLength = sourceFolder.Length + 1;

				// The whole directory tree is created first, so every later File.Copy into a
				// subfolder has an existing target directory.
				foreach (string dir in Directory.GetDirectories(sourceFolder, "*", SearchOption.AllDirectories))
				{
					string relativePath = dir.Substring(sourceFolderLength);
					string dest = Path.Combine(destinationFolder, relativePath);

					if (caller == CopyFolderCaller.SoftwareUpdate)
						lblApplySW.Text = string.Format("Checking directory {0}", dest);
					else
						lblApplyTP.Text = string.Format("Checking directory {0}", dest);

					Application.DoEvents();

					if (!Directory.Exists(dest))
					{
						if (caller == CopyFolderCaller.SoftwareUpdate)
							lblApplySW.Text = string.Format("Creating new folder {0}", dest);
						else
							lblApplyTP.Text = string.Format("Creating new folder {0}", dest);

						Application.DoEvents();

						Logger.LogToFile(string.Format("Creating new folder {0}", dest));
						Directory.CreateDirectory(dest);
					}

				}

				{
					// Files are counted up front so the bar's maximum equals the number of copies;
					// each successful copy advances it by one.
					string[] files = Directory.GetFiles(sourceFolder, "*.*", SearchOption.AllDirectories);

					if (caller == CopyFolderCaller.SoftwareUpdate)
						ResetApplyProgressBar(files.Length, "Copying files...");
					else
						ResetTPApplyProgressBar(files.Length, "Copying files...");

					bool copyAborted = false;
					foreach (string file in files)
					{
						string relativePath = file.Substring(sourceFolderLength);
						string dest = Path.Combine(destinationFolder, relativePath);

						// File.Copy with overwrite fails on a read-only target, so the attribute
						// is cleared first. If clearing fails, the error is only logged and the
						// copy is still attempted.
						if (File.Exists(dest))
						{
							try
                            {          
								bool isReadOnly = ((File.GetAttributes(dest) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
								if (isReadOnly)
									File.SetAttributes(dest, FileAttributes.Normal);
							}
							catch (Exception error)
                            {
								Logger.LogToFile(String.Format("COULD NOT SET ATTRIBUTE FOR {0}. COPY MIGHT FAIL. PLEASE CONTACT SUPPORT.", dest));
								Logger.LogError(error);
							}
						}

						if (caller == CopyFolderCaller.SoftwareUpdate)
							lblApplySW.Text = string.Format("Copying file {0}", Path.GetFileName(dest));
						else
							lblApplyTP.Text = string.Format("Copying file {0}", Path.GetFileName(dest));

						Application.DoEvents();

						// Retries the same file for as long as the user picks Retry. Cancel sets
						// copyAborted and leaves the loop, and the exception below then stops the
						// whole copy.
						while (true)
						{
							try
							{
								File.Copy(file, dest, true);
								break;
							}
							catch (Exception error)
							{
								Logger.LogToFile(String.Format("COULD NOT COPY FILE {0}. PLEASE CONTACT SUPPORT.", file));
								Logger.LogError(error);

								DialogResult errCopyFile = Program.ShowMessage(String.Format("An error occured while copying file.\n\n.Source: {0}\nTarget: {1}\n\nError:\n{2}", file, dest, error.Message), MessageBoxIcon.Question, MessageBoxButtons.RetryCancel);
								if (errCopyFile == DialogResult.Cancel)
								{
									copyAborted = true;
									break;
								}
							}
						}
						if (copyAborted)
							throw new Exception("File copying was aborted.");

						if (caller == CopyFolderCaller.SoftwareUpdate) pgrApplySW.Value++; else pgrApplyTP.Value++;
						Application.DoEvents();
					}
				}
			}
			finally
			{
				// Runs on success and on failure alike, so the bar always ends at its maximum with
				// "File copy complete", even after an aborted copy.
				Logger.IndentLevel--;

				if (caller == CopyFolderCaller.SoftwareUpdate)
					SetApplyProgressBar(pgrApplySW.Maximum, "File copy complete");
				else
					SetTPApplyProgressBar(pgrApplyTP.Maximum, "File copy complete");
			}
		}

		/// <summary>
		/// Copies each row of _availableThirdPartyUpdates from the loose download folder to the
		/// same relative location under AppContext.InstallPath. Each row's Name is a relative path,
		/// and both resolved paths must stay inside their base folders before anything is written.
		/// An invalid entry or a cancelled copy throws and skips the remaining rows, leaving
		/// earlier copies in place.
		/// </summary>
		private void CopyThirdPartyAssemblies()
		{
			try
			{
				Logger.IndentLevel++;
				// One progress step per list row.
				ResetTPApplyProgressBar(_availableThirdPartyUpdates.Rows.Count, "Copying files...");

				bool copyAborted = false;

                string targetFilePath = "";
                string sourceFilePath = "";

                string pathToSourceFile = "";
                string pathToTargetFile = "";
                string fileName = "";
                string pathToSourceFolder = "";
                string pathToTargetFolder = "";

                foreach (AutoUpdateCollection.ThirdPartyFileListRow thirdPartyFile in _availableThirdPartyUpdates)
                {
                    // Takes the text after the last backslash as the file name. A name with no
                    // backslash gives LastIndexOf -1, so the whole name is used and both folder
                    // parts become empty.
                    fileName = thirdPartyFile.Name.Substring(thirdPartyFile.Name.LastIndexOf("\\") + 1);
                    // Removing the file name leaves the relative folder. Example: "lib\x\foo.dll"
                    // gives fileName "foo.dll" and folder "lib\x\", so the target is
                    // InstallPath\lib\x\foo.dll and the source is the loose download path plus
                    // lib\x\foo.dll.
                    pathToTargetFolder = Path.Combine(AppContext.InstallPath, thirdPartyFile.Name.Replace(fileName, ""));

                    targetFilePath = Path.Combine(pathToTargetFolder, fileName);
                    pathToSourceFolder = thirdPartyFile.Name.Replace(fileName, "");
                    pathToSourceFile = Path.Combine(AppContext.DownloadedThirdPartyAssembliesPathLoose, pathToSourceFolder);
                    sourceFilePath = Path.Combine(pathToSourceFile, fileName);

                    // Rejects entries such as "..\..\foo.dll" whose resolved paths leave the
                    // install or download folder; the throw ends the whole batch.
                    if (!IsPathInsideFolder(targetFilePath, AppContext.InstallPath) ||
                        !IsPathInsideFolder(sourceFilePath, AppContext.DownloadedThirdPartyAssembliesPathLoose))
                    {
                        Logger.LogToFile(String.Format("INVALID FILE ENTRY {0} IN DEPENDENCY LIST.", thirdPartyFile.Name));
                        throw new Exception(string.Format("Dependency file entry '{0}' points outside the install folder.", thirdPartyFile.Name));
                    }

                    // Missing target folders are created on demand, since list entries may name
                    // subfolders that do not exist yet.
                    if (!Directory.Exists(pathToTargetFolder)) Directory.CreateDirectory(pathToTargetFolder);

                    // Same read-only clearing as in CopyFolder; a failure is logged and the copy
                    // is still tried.
                    if (File.Exists(targetFilePath))
                    {
                        try
                        {
                            bool isReadOnly = ((File.GetAttributes(targetFilePath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly);
                            if (isReadOnly)
                                File.SetAttributes(targetFilePath, FileAttributes.Normal);
                        }
                        catch (Exception error)
                        {
                            Logger.LogToFile(String.Format("COULD NOT SET ATTRIBUTE FOR {0}. COPY MIGHT FAIL. PLEASE CONTACT SUPPORT.", targetFilePath));
                            Logger.LogError(error);
                        }
                    }

                    lblApplyTP.Text = string.Format("Copying file {0}", Path.GetFileName(targetFilePath));

                    Application.DoEvents();

                    // Retry repeats the copy of this file; Cancel aborts the rest of the list
                    // through the exception below.
                    while (true)
                    {
                        try
                        {
                            File.Copy(sourceFilePath, targetFilePath, true);
                            break;
                        }
                        catch (Exception error)
                        {
                            Logger.LogToFile(String.Format("COULD NOT COPY FILE {0}. PLEASE CONTACT SUPPORT.", sourceFilePath));
                            Logger.LogError(error);

                            DialogResult errCopyFile = Program.ShowMessage(String.Format("An error occured while copying file.\n\n.Source: {0}\nTarget: {1}\n\nError:\n{2}", sourceFilePath, targetFilePath, error.Message), MessageBoxIcon.Question, MessageBoxButtons.RetryCancel);
                            if (errCopyFile == DialogResult.Cancel)
                            {
                                copyAborted = true;
                                break;
                            }
                        }
                    }
                    if (copyAborted == true)
                    {
                        throw new Exception("File copying was aborted.");
                    }

                    pgrApplyTP.Value++;
                    Application.DoEvents();
                }
			}
			finally
			{
				Logger.IndentLevel--;
				SetTPApplyProgressBar(pgrApplyTP.Maximum, "File copy complete");
			}
		}


		/// <summary>
		/// Resolves both paths with Path.GetFullPath and tests for a case-insensitive prefix match.
		/// The separator appended to the base keeps a sibling such as "C:\AppOld\x.dll" from
		/// matching base "C:\App". Example: "C:\App\..\Other\x.dll" resolves to "C:\Other\x.dll",
		/// which does not start with "C:\App\", so the result is false. An empty or null base means
		/// the current directory.
		/// </summary>
		private static bool IsPathInsideFolder(string path, string baseFolder)
		{
			string fullBase = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
			if (!fullBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
				fullBase += Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(path);
			return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
		}


		#region " Progress Methods "

		/// <summary>
		/// Each Reset helper sets the maximum, zeroes the bar and replaces the label; the matching
		/// Set helper then moves the value.
		/// </summary>
		private void ResetDownloadProgressBar(int maximum, string text)
		{
			pgrDownloadSW.Maximum = maximum;
			pgrDownloadSW.Value = 0;
			lblDownloadSW.Text = text;
			Application.DoEvents();
		}

		/// <summary>
		/// When a download event is supplied, shows "downloaded KB of total KB"; otherwise it shows
		/// just "KB". Byte counts are divided by 1000, so 2,500,000 bytes shows as 2500 KB.
		/// </summary>
		private void SetDownloadProgressBar(int value, string text, ProgressEventArgs e)
		{
			if (e != null)
			{
				decimal toDownload = Convert.ToDecimal(e.BytesToDownload / 1000);
				decimal downloaded = Convert.ToDecimal(e.BytesDownloaded / 1000);
				lblSW_xOfy_Text.Text = downloaded.ToString() + " KB of " + toDownload.ToString() + " KB";
			}
			else
			{
				lblSW_xOfy_Text.Text = "KB";
			}

			pgrDownloadSW.Value = value;
			// A null or empty text keeps the current label, so callers can move the bar without
			// changing the message.
			if (!string.IsNullOrEmpty(text)) lblDownloadSW.Text = text;
			Application.DoEvents();
		}

		/// <summary>
		/// Apply-stage counterpart for the software bar; CopyFolder calls it with the number of
		/// files to copy.
		/// </summary>
		private void ResetApplyProgressBar(int maximum, string text)
		{
			pgrApplySW.Maximum = maximum;
			pgrApplySW.Value = 0;
			lblApplySW.Text = text;
			Application.DoEvents();
		}

		private void SetApplyProgressBar(int value, string text)
		{
			pgrApplySW.Value = value;
			if (!string.IsNullOrEmpty(text)) lblApplySW.Text = text;
			Application.DoEvents();
		}

		/// <summary>
		/// The TP helpers mirror the software ones and differ only in which bar and labels they
		/// update.
		/// </summary>
		private void ResetTPDownloadProgressBar(int maximum, string text)
		{
			pgrDownloadTP.Maximum = maximum;
			pgrDownloadTP.Value = 0;
			lblDownloadTP.Text = text;
			Application.DoEvents();
		}

		private void SetTPDownloadProgressBar(int value, string text, ProgressEventArgs e)
		{
			if (e != null)
			{
				decimal toDownload = Convert.ToDecimal(e.BytesToDownload / 1000);
				decimal downloaded = Convert.ToDecimal(e.BytesDownloaded / 1000);
				lblTP_xOfy_Text.Text = downloaded.ToString() + " KB of " + toDownload.ToString() + " KB";
			}
			else
			{
				lblTP_xOfy_Text.Text = "KB";
			}

			pgrDownloadTP.Value = value;
			if (!string.IsNullOrEmpty(text)) lblDownloadTP.Text = text;
			Application.DoEvents();
		}

		private void ResetTPApplyProgressBar(int maximum, string text)
		{
			pgrApplyTP.Maximum = maximum;
			pgrApplyTP.Value = 0;
			lblApplyTP.Text = text;
			Application.DoEvents();
		}

		private void SetTPApplyProgressBar(int value, string text)
		{
			pgrApplyTP.Value = value;
			if (!string.IsNullOrEmpty(text)) lblApplyTP.Text = text;
			Application.DoEvents();
		}

		#endregion


		#region " GUI Methods "

		/// <summary>
		/// Reads the version row from _versionManager and the MIS versions from _DAL, and shows
		/// them. It then compares the database and software versions to set _sw_db_Mismatch and
		/// choose the matching or warning display. Only the first row of the first table is read,
		/// so an empty result throws before any label changes.
		/// </summary>
		private void RefreshVersions(bool writeLog)
		{
			try
			{
				Logger.IndentLevel++;

				Logger.LogToFile("Refreshing versions...");

				DataSet dsVersions = _versionManager.GetVersionDetails();
				// _parentCP and _localCP are both taken from the same CP column.
				_parentCP = Convert.ToString(dsVersions.Tables[0].Rows[0]["CP"]);
				_dataVersion = Convert.ToString(dsVersions.Tables[0].Rows[0]["DB_Version"]);
				_localCP = Convert.ToString(dsVersions.Tables[0].Rows[0]["CP"]);
				_webCP = Convert.ToString(dsVersions.Tables[0].Rows[0]["WebCP"]);

				_swVersion = _versionManager.GetSoftwareVersion();
				_swSerial = Convert.ToString(dsVersions.Tables[0].Rows[0]["SW_SERIAL"]);

                _misVersionOLAPDB = _DAL.GetMISVersionFromOLAPDB();
                _misVersionProductionDB = _DAL.GetMISVersionFromProductionDB();

                lblCurrentDBVersion.Text = _dataVersion;
				// The software version is shown unpadded, and this display text is what gets
				// compared with the database version below.
				lblCurrentSWVersion.Text = GetUnpaddedVersion(_swVersion);
                lblMISOLAPVersion.Text = _misVersionOLAPDB;
                lblSwSerial.Text = _swSerial;

				if (writeLog == true)
				{
					Logger.LogToFile("Database Version: " + lblCurrentDBVersion.Text);
					Logger.LogToFile("Software Version: " + lblCurrentSWVersion.Text);
				}

				// string.Compare with default options compares the two label texts
				// culture-sensitively and case-sensitively. Any difference, including padding,
				// counts as a mismatch.
				if (string.Compare(lblCurrentDBVersion.Text, lblCurrentSWVersion.Text) == 0)
				{
					// Font is immutable, so a new Font is built from the current one with only the
					// style changed.
					lblCurrentDBVersion.Font = new Font(lblCurrentDBVersion.Font, FontStyle.Regular);
					lblCurrentSWVersion.Font = new Font(lblCurrentSWVersion.Font, FontStyle.Regular);
					lblCurrentDBVersion.ForeColor = SystemColors.ControlText;
					lblCurrentSWVersion.ForeColor = SystemColors.ControlText;
					pictInfo.Visible = true;
					pictExclamation.Visible = false;
					lblUpdateSWNotification.Text = "Your Database and Software versions are matching.\nThere is no need to update the Software.";
					lblUpdateSWNote.Visible = true;
					_sw_db_Mismatch = false;
				}
				else
				{
					lblCurrentDBVersion.Font = new Font(lblCurrentDBVersion.Font, FontStyle.Bold);
					lblCurrentSWVersion.Font = new Font(lblCurrentSWVersion.Font, FontStyle.Bold);
					lblCurrentDBVersion.ForeColor = Color.Red;
					lblCurrentSWVersion.ForeColor = Color.Red;
					pictInfo.Visible = false;
					pictExclamation.Visible = true;
					lblUpdateSWNotification.Text = "Your Database and Software versions are not matching.\nYou need to download the Software.";
					lblUpdateSWNote.Visible = false;
					_sw_db_Mismatch = true;
				}
				Application.DoEvents();

				Logger.LogToFile("Versions refreshed.");
			}
			finally
			{
				Logger.IndentLevel--;
			}


        }

		/// <summary>
		/// Shows the right-hand description panel for the selected tab, indexes 0 to 5. It hides
		/// the other panels and docks the chosen one to fill pnlRight. An index outside that range
		/// leaves the panels as they are.
		/// </summary>
		private void ShowDescriptionPanel()
		{
			if (tabControl1.SelectedIndex == 0)
			{
				pnlSWUpdateDescription.Visible = false;
				pnlApplyPatch.Visible = false;
                pnlToolsDescription.Visible = false;
				pnlApplyPatch.Visible = false;
				pnlCustomPatches.Visible = false;
				pnlServices.Visible = false;
				pnlDBUpdateDescription.Visible = true;
				pnlDBUpdateDescription.Parent = pnlRight;
				pnlDBUpdateDescription.Dock = DockStyle.Fill;
			}
			else if (tabControl1.SelectedIndex == 1)
			{
				pnlDBUpdateDescription.Visible = false;
				pnlApplyPatch.Visible = false;
                pnlToolsDescription.Visible = false;
				pnlApplyPatch.Visible = false;
				pnlCustomPatches.Visible = false;
				pnlServices.Visible = false;
				pnlSWUpdateDescription.Visible = true;
				pnlSWUpdateDescription.Parent = pnlRight;
				pnlSWUpdateDescription.Dock = DockStyle.Fill;
			}
			else if (tabControl1.SelectedIndex == 2)
			{
				pnlDBUpdateDescription.Visible = false;
				pnlSWUpdateDescription.Visible = false;
                pnlToolsDescription.Visible = false;
				pnlApplyPatch.Visible = false;
				pnlCustomPatches.Visible = false;
				pnlServices.Visible = false;
				pnlApplyPatch.Visible = true;
				pnlApplyPatch.Parent = pnlRight;
				pnlApplyPatch.Dock = DockStyle.Fill;
			}
			else if (tabControl1.SelectedIndex == 3)
			{
				pnlDBUpdateDescription.Visible = false;
				pnlSWUpdateDescription.Visible = false;
				pnlApplyPatch.Visible = false;
				pnlApplyPatch.Visible = false;
                pnlToolsDescription.Visible = false;
				pnlServices.Visible = false;
				pnlCustomPatches.Visible = true;
				pnlCustomPatches.Parent = pnlRight;
				pnlCustomPatches.Dock = DockStyle.Fill;
			}
			else if (tabControl1.SelectedIndex == 4)
			{
				// The services tab refreshes its service and process data before its panel is
				// shown.
				RefreshServicesAndProcesses();
				pnlDBUpdateDescription.Visible = false;
				pnlSWUpdateDescription.Visible = false;
				pnlApplyPatch.Visible = false;
				pnlApplyPatch.Visible = false;
				pnlCustomPatches.Visible = false;
                pnlToolsDescription.Visible = false;
				pnlServices.Visible = true;
				pnlServices.Parent = pnlRight;
				pnlServices.Dock = DockStyle.Fill;
			}
			else if (tabControl1.SelectedIndex == 5)
			{
				pnlDBUpdateDescription.Visible = false;
				pnlSWUpdateDescription.Visible = false;
				pnlApplyPatch.Visible = false;
				pnlApplyPatch.Visible = false;
				pnlCustomPatches.Visible = false;
				pnlServices.Visible = false;
                pnlToolsDescription.Visible = true;
                pnlToolsDescription.Parent = pnlRight;
                pnlToolsDescription.Dock = DockStyle.Fill;
			}
		}

		/// <summary>
		/// Refresh repaints the busy label at once, and DoEvents lets the rest of the form catch
		/// up, since callers keep the UI thread busy.
		/// </summary>
		private void ShowStatus(string text)
		{
			lblSystemBusy.Text = text;
			lblSystemBusy.Refresh();
			Application.DoEvents();
		}

		/// <summary>
		/// The label is set only after WriteDBVersion returns. A failed write leaves the shown
		/// version unchanged and the exception goes to the caller.
		/// </summary>
		private void UpdateDatabaseVersion(string version, string versionDisplay, string cp, string webCP)
		{
			Logger.LogToFile(string.Format("Updating database version to {0}...", versionDisplay));

			_versionManager.WriteDBVersion(version, cp, webCP);
			lblCurrentDBVersion.Text = versionDisplay;

			Logger.LogToFile(string.Format("Database version updated."));
			Application.DoEvents();
		}

		/// <summary>
		/// Selects the tab and then syncs the right-hand panel with the new selection.
		/// </summary>
		private void ShowTab(int selectedIndex)
		{
			tabControl1.SelectedIndex = selectedIndex;
			ShowDescriptionPanel();
			Application.DoEvents();
		}

		/// <summary>
		/// Disables every tab page whose name differs, case-insensitively, from callerTabPageName,
		/// so only the caller's page stays usable; EnableAllTabPages undoes this.
		/// </summary>
		private void ChangeTabPagesEnabledState(string callerTabPageName, bool abStatus)
		{
			foreach (TabPage tabPage in this.tabControl1.TabPages)
			{
				if (tabPage.Name.ToUpper() != callerTabPageName.ToUpper())
					tabPage.Enabled = false;
			}
		}

		private void EnableAllTabPages()
		{
			foreach (TabPage tabPage in this.tabControl1.TabPages)
				tabPage.Enabled = true;
		}


		#endregion

		#region " Check For Updates "

		/// <summary>
		/// Runs the full database-update check. After the feasibility check, it looks for a
		/// migration patch for the current database version and, if one exists and the user agrees,
		/// downloads and runs it. It then refreshes versions, downloads the update list and binds
		/// the updates that apply to the padded database version. _availableDBUpdates is cleared
		/// first, so every early return leaves it empty.
		/// </summary>
		private void CheckForDatabaseUpdates()
		{
			try
			{
				Logger.IndentLevel++;

				Logger.LogToFile("Checking for database updates...");

				_availableDBUpdates.Clear();
				pnlSystemBusy.Visible = true;

				Logger.LogToFile("CheckForDatabaseUpdates: CALLING Application Update Feasibility Check..."+_licenseCheckDone.ToString());


				// A false result ends the check before anything is downloaded.
				if (!CanApplicationBeUpdated(_licenseCheckDone))
                {
                    return;
                }


				Logger.LogToFile("Searching for migration patch (if any) for current database version...");
				string sFileName = string.Empty;
				bool foundMigrationPatch = CheckForMigrationPatch(out sFileName);
                
                Logger.LogToFile("Migration patch checking complete.");

				#region " Patch Found "

                if (foundMigrationPatch)
                {
				    Logger.LogToFile("Migration patch found. Determining the target version from patch filename...");
                    // The target version is the text between the first underscore and the next
                    // dot. Example: "m_12345.sql" splits into "m" and "12345.sql", giving "12345".
                    // The name needs an underscore with a dot after it, or the indexing or Remove
                    // throws.
                    string[] sFileNameParts = sFileName.Split('_');
                    string targetVersion = sFileNameParts[1].Remove(sFileNameParts[1].IndexOf("."));
					Logger.LogToFile(string.Format("Target version is '{0}'.", targetVersion));

                    string msg = string.Format("Your database needs to be migrated to run with this software version ({0})." + Environment.NewLine +
						"A migration script has been found for the current database version ({1})." + Environment.NewLine +
						"Running the migration script would upgrade your database to ({2}), after which you can view and apply further applicable updates, if any." + Environment.NewLine +
						"Would you to like to run the migration script now?", GetUnpaddedVersion(_swVersion), _dataVersion, GetUnpaddedVersion(targetVersion));

                    // Answering No ends the whole check, so no update list is fetched.
                    if (Program.ShowMessage(msg, MessageBoxIcon.Warning, MessageBoxButtons.YesNo) == DialogResult.No) return;

                    string patchToApply = Path.Combine(AppContext.DownloadedDBUpdatesPath, sFileName);

                    try
					{
						// Download Migration Patch
						string remoteFolderPath = @"HOUpdates\Migration\" + sFileName;
						string localFolderPath = Path.Combine(AppContext.DownloadedDBUpdatesPath, sFileName);

						Logger.LogToFile(string.Format("Downloading migration patch update for version {0}...", _dataVersion));

                        // Records which stage is downloading before each Download call on the
                        // shared _downloader.
                        _currentDownloadCaller = DownloadCaller.DatabaseUpdate;
						
                        _downloader.Download(remoteFolderPath, localFolderPath, false);

						Logger.LogToFile(string.Format("Download successful."));
						Application.DoEvents();

						Logger.LogToFile(string.Format("Migration patch for version {0} downloaded.", _dataVersion));
					}
					catch (Exception error)
					{
						// A download failure is shown to the user and ends the check without
						// throwing. A failure while running the patch below is rethrown instead.
						Logger.LogToFile(error.Message);
						Logger.LogError(error);
						Program.ShowMessage(error.Message, MessageBoxIcon.Error);
						return;
					}

					// Run patch
					try
					{
						Logger.LogToFile(string.Format("Executing migration patch of version '{0}'", targetVersion));

                        // patch from Downloaded DB File
                        RunSQL(targetVersion, patchToApply);

                        Logger.LogToFile(string.Format("Migration patch for version '{0}' completed successfully.", targetVersion));
					}
					catch (Exception)
					{
						Logger.LogToFile("Migration patch completed with ERRORS.");
						// The original exception is replaced by a general one that points the user
						// to the log.
						throw new Exception(string.Format("Errors were encountered while running migration patch '{0}'. Please see the log file for detail.", sFileName));
					}

					Program.ShowMessage(string.Format("Database is updated to version {0}.", GetUnpaddedVersion(targetVersion)), MessageBoxIcon.Information);
					ShowStatus(string.Format("Searching for required database updates..."));
				}

				#endregion

				#region " Patch Not Found "

                else
                {
					Logger.LogToFile("Migration patch was not found.");
                    string paddedVersion = GetPaddedVersion(_dataVersion);
                    // With no migration patch, the check stops with a message when characters four
                    // to six of the padded version begin with "0". This needs a padded version at
                    // least six characters long.
                    if (paddedVersion.Substring(3, 3).StartsWith("0"))
                    {
                        Program.ShowMessage(string.Format("Database version is '{0}' but respective migration patch is not available in update location. Please call TORDARIX support.", _dataVersion), MessageBoxIcon.Information);
                        return;
                    }
                }
                #endregion

                #region " Download and process update list"

                Logger.LogToFile("Refreshing version information...");
				// Versions are re-read here so that a just-applied migration moves _dataVersion
				// forward before the update list is filtered.
				RefreshVersions(false);
				Logger.LogToFile("Version information refreshed.");

				// Download Update List
				Logger.LogToFile(string.Format("Downloading update list..."));
				ShowStatus(string.Format("Downloading update list..."));

				string remoteFilePath = @"HOUpdates\Tordarix.lst";
				string localFilePath = Path.Combine(AppContext.ApplicationTempPath, "Tordarix.lst");

                _currentDownloadCaller = DownloadCaller.SoftwareList;
				_downloader.Download(remoteFilePath, localFilePath, false);

				Logger.LogToFile(string.Format("Update list downloaded successfully."));
				ShowStatus(string.Format("Update list downloaded successfully."));

				Logger.LogToFile(string.Format("Processing update list..."));
				ShowStatus(string.Format("Processing update list..."));

				List<AutoUpdateCollection.UpdateListRow> availableUpdateRows;

				// The downloaded list is filtered against the padded database version to build the
				// table shown in the grid.
				_availableDBUpdates = GetUpdatesTable(localFilePath, GetPaddedVersion(_dataVersion), out availableUpdateRows);

				Logger.LogToFile(string.Format("Update list processed."));
				ShowStatus(string.Format("Update list processed."));

				// Moves the selection column to ordinal 0 so it appears first once bound.
				_availableDBUpdates.SelectedColumn.SetOrdinal(0);

				if (_availableDBUpdates.Rows.Count == 0)
				{
					Program.ShowMessage("No database updates were found for this installation.", MessageBoxIcon.Information, MessageBoxButtons.OK);
					ShowStatus(string.Format("No database updates found"));
				}
				else
				{
					Logger.LogToFile(string.Format("Loading data in grid..."));
					ShowStatus(string.Format("Loading data in grid..."));

					bsUpdates.DataSource = _availableDBUpdates;

					Logger.LogToFile(string.Format("Data loaded in grid."));
					ShowStatus(string.Format("Data loaded in grid."));

					lblApplicableUpdateCount.Text = _availableDBUpdates.Rows.Count.ToString();
					// A fresh list resets the selected and applied counters.
					_selectedUpdateCount = 0;
					_appliedUpdatesCount = 0;
					lblAppliedUpdateCount.Text = _appliedUpdatesCount.ToString();
				}
				#endregion
			}
			finally
			{
				Logger.IndentLevel--;
			}
		}

		/// <summary>
		/// Downloads the dependency list and fills _availableThirdPartyUpdates from it. With
		/// allFiles true every entry is listed; otherwise only files missing from the install
		/// folder or older than their list timestamp. The result is bound to bsThirdPartyFileList
		/// so the user can choose from it.
		/// </summary>
		private void CheckForDependencyFiles(bool allFiles)
		{
			// Download dependency list
			Logger.LogToFile(string.Format("Downloading dependency assembly list..."));
			ShowStatus(string.Format("Downloading dependency assembly list..."));

			string remoteFilePath = @"HOUpdates\ThirdPartyAssemblies.lst";
			string localFilePath = Path.Combine(AppContext.ApplicationTempPath, "ThirdPartyAssemblies.lst");

            _currentDownloadCaller = DownloadCaller.ThirdPartyList;
            
            _downloader.Download(remoteFilePath, localFilePath, false);

			Logger.LogToFile(string.Format("Dependency assembly list downloaded successfully."));
			ShowStatus(string.Format("Dependency assembly list downloaded successfully."));

			// Guards against Download returning without having written the local file.
			if (!File.Exists(localFilePath))
				throw new Exception(string.Format("Dependency update list was not sucessfuly downloaded."));

			// The download bar gets a maximum of 100; the apply bar gets 0 until a copy sets its
			// own maximum.
			ResetDownloadProgressBar(100, string.Format("Download progress..."));
			ResetApplyProgressBar(0, "Apply progress...");

			_availableThirdPartyUpdates.Clear();

			Logger.LogToFile(string.Format("Processing dependency assembly list..."));
			ShowStatus(string.Format("Processing dependency assembly list..."));

			try
			{
				Logger.IndentLevel++;

				Logger.LogToFile(string.Format("Starting to read dependency list from {0}...", localFilePath));
				
                using (StreamReader updateList = new StreamReader(localFilePath))
				{
					string updateListLine;
					string name;
					string localPath;
                    string sizeDisplay;
                    DateTime remoteLastWriteTime;
					DateTime listGenTime;

					while ((updateListLine = updateList.ReadLine()) != null)
					{
						if (string.IsNullOrEmpty(updateListLine)) continue;
						// Each line holds name, list time, last write time and size in bytes,
						// separated by commas. Fewer than four fields, or a bad timestamp or size,
						// throws and stops processing the list.
						string[] entry = updateListLine.Split(',');

						name = entry[0];
                        string sListGenTime = entry[1];
                        string sRemoteLastWriteTime = entry[2];

                        // Both timestamps use the fixed yyyyMMddHHmmss format with the invariant
                        // culture, so the machine's regional settings do not affect parsing.
                        remoteLastWriteTime = DateTime.ParseExact(sRemoteLastWriteTime, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
                        listGenTime = DateTime.ParseExact(sListGenTime, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);

						localPath = Path.Combine(AppContext.InstallPath, name);
                        
                        // Integer division truncates: 1536 bytes gives 1 KB, and anything under
                        // 1024 bytes gives 0 KB.
                        long fileSizeKB = (long.Parse(entry[3])) / 1024;

                        sizeDisplay = fileSizeKB + " KB";

						if (!allFiles)
						{
							if (!File.Exists(localPath))
							{
								_availableThirdPartyUpdates.AddThirdPartyFileListRow(name, listGenTime.ToLocalTime(), remoteLastWriteTime.ToLocalTime(), fileSizeKB, "", sizeDisplay);
							}
							else
							{
								DateTime fileLastModifiedTimeUTC = File.GetLastWriteTimeUtc(localPath);

								// The local UTC write time is converted to India Standard Time for
								// comparison with the list time. The list time is parsed without
								// conversion, so it is treated as that zone's wall-clock time.
								DateTime fileLastModifiedTimeLocal = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(fileLastModifiedTimeUTC, TimeZoneInfo.Utc.Id, "India Standard Time");

                                Logger.LogToFile("Checking file for update: " + name);
                                Logger.LogToFile("List entry time in IST: " + remoteLastWriteTime.ToString("dd-MMM-yyyy hh:mm:ss tt"));
                                Logger.LogToFile("Local file time in IST: " + fileLastModifiedTimeLocal.ToString("dd-MMM-yyyy hh:mm:ss tt"));

                                // Only strictly older local files are listed; an equal or newer
                                // local file is skipped.
                                if (fileLastModifiedTimeLocal < remoteLastWriteTime)
                                    _availableThirdPartyUpdates.AddThirdPartyFileListRow(name, listGenTime.ToLocalTime(), remoteLastWriteTime.ToLocalTime(), fileSizeKB, "", sizeDisplay);
							}
						}
						else
						{
							_availableThirdPartyUpdates.AddThirdPartyFileListRow(name, listGenTime.ToLocalTime(), remoteLastWriteTime.ToLocalTime(), fileSizeKB, "", sizeDisplay);
						}
					}
				}

				Logger.LogToFile(string.Format("Dependency assembly list processed."));
				ShowStatus(string.Format("Dependency assembly list processed."));
			}
			finally
			{
				Logger.IndentLevel--;
			}

			// The count label and binding are updated only after the whole list has been
			// processed; an exception above skips them.
			lblApplicableTPUpdateCount.Text = _availableThirdPartyUpdates.Rows.Count.ToString();
			bsThirdPartyFileList.DataSource = _availableThirdPartyUpdates;
		}

		#endregion




	}
}
