/*
 * Drives the main window's services, processes and folder-sharing features end to end on a
 * separate UI thread. Each test first calls Reset and then prepares outside state: service keys in
 * the registry, a running process, or a net share. It then opens the window with OpenMainWindow
 * inside a Dialogs scope that answers message boxes, and acts through Click, Get and Set.
 * Assertions read the window's private data tables by reflection, along with the recorded dialog
 * texts, the shares file and a database column.
 */
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using static HOAutoUpdate2.Tests.TestEnvironment;

namespace HOAutoUpdate2.Tests
{
    public class ServicesTests
    {
        /// <summary>
        /// Registers a Windows service where the Service Control Manager stand-in keeps it
        /// </summary>
        private static void RegisterService(string name, string imagePath, int status)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\" + name))
            {
                key.SetValue("DisplayName", name + " service");
                key.SetValue("ImagePath", imagePath);
                key.SetValue("Status", status, RegistryValueKind.DWord);
            }
        }

        /// <summary>
        /// Reads one column from every row of the window's private _services table and returns the
        /// values as strings in table order. Callers either sort the result or check each value.
        /// </summary>
        private static string[] Services(TordarixUpdater form, string column)
        {
            return Get<AutoUpdateCollection.ServicesDataTable>(form, "_services").Select().Select(r => r[column].ToString()).ToArray();
        }

        /// <summary>
        /// Returns one entry per line of the file named by NET_SHARES_FILE. Reset empties that
        /// file, so an empty array means no share exists.
        /// </summary>
        private static string[] Shares()
        {
            return File.ReadAllLines(System.Environment.GetEnvironmentVariable("NET_SHARES_FILE"));
        }

        [Fact]
        public void ServicesOfTheProgramFolderAreListedStartedAndStopped()
        {
            Reset();
            RegisterService("TORDARIXScheduler", Path.Combine(Shared, "TORDARIXScheduler.exe"), 1);
            RegisterService("TORDARIXSync", Path.Combine(Shared, "TORDARIXSync.exe"), 4);
            RegisterService("W3SVC", "/usr/sbin/w3svc", 4);
            RegisterService("Spooler", "/usr/sbin/spooler", 4);
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                using (TordarixUpdater form = OpenMainWindow())
                {
                    // Names come back in lowercase and in no set order, so they are sorted before
                    // comparing. Spooler is registered but must not appear.
                    Assert.Equal(new[] { "tordarixscheduler", "tordarixsync", "w3svc" }, Services(form, "ServiceName").OrderBy(n => n));

                    Click(form, "lnkStartService");
                    // Comparing the whole Texts list proves that exactly this one message box
                    // opened while no row was selected.
                    Assert.Equal(new[] { "Please select a service first." }, dialogs.Texts);

                    // Select-all makes start and stop act on every listed row, which is why each
                    // status is checked with Assert.All.
                    Get<CheckBox>(form, "chkSelectAll").Checked = true;
                    Click(form, "lnkStartService");
                    Assert.All(Services(form, "Status"), status => Assert.Equal("Running", status));

                    Click(form, "lnkStopService");
                    Assert.All(Services(form, "Status"), status => Assert.Equal("Stopped", status));

                    // The refresh reads the statuses again, so Stopped must survive beyond the
                    // window's own table update.
                    Click(form, "btnRefreshAll");
                    Assert.All(Services(form, "Status"), status => Assert.Equal("Stopped", status));
                }
            });
        }

        [Fact]
        public void ProcessStartedFromTheTordarixFolderIsListedAndKilled()
        {
            Reset();
            // A copy of /bin/sleep placed in the install folder gives the process an executable
            // path under that folder. The argument 600 keeps it alive for the length of the test.
            string agent = Path.Combine(Install, "TordarixAgent");
            File.Copy("/bin/sleep", agent, true);
            Process process = Process.Start(agent, "600");
            try
            {
                Ui.Run(() =>
                {
                    using (var dialogs = new Dialogs())
                    using (TordarixUpdater form = OpenMainWindow())
                    {
                        var processes = Get<AutoUpdateCollection.RunningProcessesDataTable>(form, "_runningProcesses");
                        // Exactly one row is expected, and its id must be the id of the process
                        // started above.
                        Assert.Equal(new[] { process.Id }, processes.Select().Cast<AutoUpdateCollection.RunningProcessesRow>().Select(r => r.ProcessId));

                        var grid = Get<DataGridView>(form, "grdProcesses");
                        // Setting CurrentCell selects the first row, which is the row the kill
                        // link acts on.
                        grid.CurrentCell = grid.Rows[0].Cells[0];
                        Click(form, "lnkKillProcess");

                        // Waiting up to 10000 ms confirms that the process itself ended, not only
                        // its row in the table.
                        Assert.True(process.WaitForExit(10000));
                        Assert.Equal(0, processes.Rows.Count);
                    }
                });
            }
            finally
            {
                // If an assertion fails before the kill link ends the sleep, it is killed here so
                // no process outlives the test.
                if (!process.HasExited)
                    process.Kill();
            }
        }

        [Fact]
        public void StoppedFolderSharingIsResumedWhenTheWindowCloses()
        {
            Reset();
            // The share is created before the window opens, so the window starts in shared mode.
            Run("net", "share", "TORDARIX=" + Install, "/GRANT:Everyone,FULL");
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                using (TordarixUpdater form = OpenMainWindow())
                {
                    // The share labels are only checked after switching to tab index 4.
                    Get<TabControl>(form, "tabControl1").SelectedIndex = 4;
                    Assert.True(Get<Control>(form, "lblSharedModeActive").Visible);
                    Assert.True(Get<Control>(form, "lnkRemoveFolderShare").Visible);

                    Click(form, "lnkRemoveFolderShare");
                    // Removing the share empties the shares file at once, before the window
                    // closes.
                    Assert.Empty(Shares());
                    Assert.True(Get<Control>(form, "lblSharedModeNonActive").Visible);

                    form.Close();
                }
            });
            // After the close, the file again holds the share name and folder separated by a tab,
            // so closing re-created the share that was removed.
            Assert.Equal(new[] { "TORDARIX\t" + Install }, Shares());
        }

        [Fact]
        public void ClosingAsksWhileBusyOffersTheServicesTabForAStoppedServiceAndKeepsTheLockWhileOpen()
        {
            Reset();
            RegisterService("TORDARIXScheduler", Path.Combine(Shared, "TORDARIXScheduler.exe"), 1);
            Ui.Run(() =>
            {
                // The cancel question and any new-version offer are answered No. Every other box
                // gets Yes, including the offer to open the services tab.
                using (var dialogs = new Dialogs((dialog, text) => text.Contains("Do you want to cancel") || text.Contains("A new version") ? DialogResult.No : DialogResult.Yes))
                using (TordarixUpdater form = OpenMainWindow())
                {
                    // Setting the private busy flag directly makes the first Close warn and leave
                    // the form visible.
                    Set(form, "_autoUpdateIsBusy", true);
                    form.Close();
                    Assert.True(dialogs.Any("AutoUpdate is busy performing an action."));
                    Assert.True(form.Visible);
                    // The locked column must stay Y while the window remains open, after each
                    // refused close.
                    Assert.Equal("Y", Database("SELECT locked FROM gateway.packdef"));
                    Set(form, "_autoUpdateIsBusy", false);

                    form.Close();
                    // The registered service with status 1 makes the second Close warn about
                    // stopped services. Answering Yes switches to tab 4 and keeps the window open.
                    Assert.True(dialogs.Any("One or more Services are found stopped."));
                    Assert.True(form.Visible);
                    Assert.Equal(4, Get<TabControl>(form, "tabControl1").SelectedIndex);
                    Assert.Equal("Y", Database("SELECT locked FROM gateway.packdef"));

                    // the download the cancelled close aborted does not cut short the next one
                    Set(form, "_licenseCheckDone", true);
                    // Three available database updates are expected in the private
                    // _availableDBUpdates table.
                    Click(form, "btnShowAvailableUpdates");
                    Assert.Equal(3, Get<AutoUpdateCollection.UpdateListDataTable>(form, "_availableDBUpdates").Rows.Count);
                }
            });
        }
    }
}
