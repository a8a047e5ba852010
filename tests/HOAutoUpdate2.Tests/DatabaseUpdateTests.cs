/*
 * Drives the updater's main form through the database patch workflow against a prepared server
 * folder and database, reading its private members and recorded dialog texts. The tests cover
 * patch listing, licence and block-list gating, migration, applying and failure marking, row
 * selection, OLAP update and custom patches. Each test calls Reset, then runs its form code inside
 * Ui.Run with the form wrapped in a Dialogs scope, so the messages it raises can be asserted on.
 * After Reset the database is at 11.136.0 for serial HO-00042, and the server offers patches
 * 011136001, 011136002 and 011137000, whose names map to versions such as 11.136.1.
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static HOAutoUpdate2.Tests.TestEnvironment;

namespace HOAutoUpdate2.Tests
{
    public class DatabaseUpdateTests
    {
        /// <summary>
        /// Returns the Version of every row in the form's _availableDBUpdates table, in the order
        /// Select() yields them, so callers can compare the listing as a plain array.
        /// </summary>
        private static string[] ListedVersions(TordarixUpdater form)
        {
            return Get<AutoUpdateCollection.UpdateListDataTable>(form, "_availableDBUpdates").Select().Cast<AutoUpdateCollection.UpdateListRow>().Select(r => r.Version).ToArray();
        }

        /// <summary>
        /// Opens the main window and presses the show-updates button, returning the form with its
        /// list filled; callers open a Dialogs scope before calling so the messages raised during
        /// listing are recorded.
        /// </summary>
        private static TordarixUpdater ShowAvailableUpdates(Dialogs dialogs)
        {
            TordarixUpdater form = OpenMainWindow();
            Click(form, "btnShowAvailableUpdates");
            return form;
        }

        [Fact]
        public void ShowAvailableUpdatesListsThePatchesAboveTheDatabaseVersion()
        {
            Reset();
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                using (TordarixUpdater form = ShowAvailableUpdates(dialogs))
                {
                    // The fixture server also advertises a newer updater, and its notice does not
                    // stop the patch list from being built.
                    Assert.True(dialogs.Any("A new version of Auto Update utility is available"));
                    // All three server patches are above 11.136.0, so all three are listed,
                    // counted and shown as grid rows.
                    Assert.Equal(new[] { "011136001", "011136002", "011137000" }, ListedVersions(form));
                    Assert.Equal("3", Text(form, "lblApplicableUpdateCount"));
                    Assert.Equal(3, Get<DataGridView>(form, "dgvUpdates").Rows.Count);
                }
            });
        }

        [Fact]
        public void LicenceCheckRefusesWhenTheLicensingServiceDoesNotAnswer()
        {
            Reset();
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                using (TordarixUpdater form = OpenMainWindow(false))
                {
                    Click(form, "btnShowAvailableUpdates");

                    Assert.True(dialogs.Any("Support expiry could not be verified"));
                    Assert.Empty(ListedVersions(form));
                    // The flag stays false after a refused check.
                    Assert.False(Get<bool>(form, "_licenseCheckDone"));
                }
            });
        }

        [Fact]
        public void BlockListHidesEverythingForABlockedSerialAndFromALockedVersionOn()
        {
            Reset();
            // A block-list entry of serial|version hides only the patches from that version on:
            // 011137000 and above, leaving the two 11.136 patches.
            File.WriteAllText(ServerFile("BlockList.lst"), "HO-00042|011137000\r\n");
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                using (TordarixUpdater form = ShowAvailableUpdates(dialogs))
                    Assert.Equal(new[] { "011136001", "011136002" }, ListedVersions(form));
            });

            // The serial on its own, with no version, blocks every patch and raises a
            // blocked-serial message.
            File.WriteAllText(ServerFile("BlockList.lst"), "HO-00042\r\n");
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                using (TordarixUpdater form = ShowAvailableUpdates(dialogs))
                {
                    Assert.True(dialogs.Any("has been blocked from recieving updates"));
                    Assert.Empty(ListedVersions(form));
                }
            });
        }

        [Fact]
        public void MigrationPatchIsRunWhenFoundAndRequiredWhenTheMinorVersionIsOld()
        {
            Reset();
            // A database at minor version 135 lies below the 136 patch line, so the updater looks
            // for a migration patch first.
            Database("UPDATE gateway.packdef SET db_version = '11.135.0'");
            Ui.Run(() =>
            {
                // The dialog callback answers Yes to the migration-script prompt and OK to
                // everything else, so the migration runs and the version moves to 11.136.0 before
                // the patches are listed.
                using (var dialogs = new Dialogs((dialog, text) => text.Contains("migration script") ? DialogResult.Yes : DialogResult.OK))
                using (TordarixUpdater form = ShowAvailableUpdates(dialogs))
                {
                    Assert.True(dialogs.Any("Database is updated to version 11.136.0."));
                    Assert.Equal("11.136.0", Database("SELECT db_version FROM gateway.packdef"));
                    Assert.Equal(new[] { "011136001", "011136002", "011137000" }, ListedVersions(form));
                }
            });

            // At 11.036.0 no migration patch exists for the gap, so listing is refused and nothing
            // is shown.
            Database("UPDATE gateway.packdef SET db_version = '11.036.0'");
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                using (TordarixUpdater form = ShowAvailableUpdates(dialogs))
                {
                    Assert.True(dialogs.Any("respective migration patch is not available"));
                    Assert.Empty(ListedVersions(form));
                }
            });
        }

        [Fact]
        public void ApplyRunsTheSelectedPatchesThroughSQLPlusAgainAfterTheListIsShownAgain()
        {
            Reset();
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                using (TordarixUpdater form = ShowAvailableUpdates(dialogs))
                {
                    var updates = Get<AutoUpdateCollection.UpdateListDataTable>(form, "_availableDBUpdates");
                    // Selecting the first two rows applies 011136001 and 011136002, so the
                    // database should end at 11.136.2, with two script output files and 011137000
                    // still listed.
                    updates[0].Selected = 1;
                    updates[1].Selected = 1;

                    Click(form, "btnApplyDBUpdates");

                    Assert.True(dialogs.Any("PrerequsiteCheckDetails"));
                    Assert.True(dialogs.Any("Update complete."));
                    Assert.False(dialogs.Any("There was some issue while updating OLAP database."));
                    Assert.Equal("11.136.2", Database("SELECT db_version FROM gateway.packdef"));
                    Assert.Equal("2", Text(form, "lblAppliedUpdateCount"));
                    Assert.Equal(new[] { "011137000" }, ListedVersions(form));
                    Assert.Equal(2, Directory.GetFiles(HOAutoUpdate2.AppContext.ScriptRunOutputPath, "0111360*_ScriptOutput_*.txt").Length);
                    // While a patch is still pending the threshold date stays null.
                    Assert.Equal(true, Database("SELECT chk_upd_threshold_date IS NULL FROM gateway.packdef"));

                    // Listing again resets the applied count to 0, and row 0 is now 011137000, the
                    // only patch left.
                    Click(form, "btnShowAvailableUpdates");
                    Assert.Equal("0", Text(form, "lblAppliedUpdateCount"));
                    updates = Get<AutoUpdateCollection.UpdateListDataTable>(form, "_availableDBUpdates");
                    updates[0].Selected = 1;

                    Click(form, "btnApplyDBUpdates");

                    Assert.False(dialogs.Any("Error occured while downloading or applying update"));
                    Assert.Equal("11.137.0", Database("SELECT db_version FROM gateway.packdef"));
                    Assert.Equal("1", Text(form, "lblAppliedUpdateCount"));
                    Assert.Empty(ListedVersions(form));
                    // Once the last listed patch has been applied, the threshold date is set.
                    Assert.Equal(false, Database("SELECT chk_upd_threshold_date IS NULL FROM gateway.packdef"));
                }
            });
        }

        [Fact]
        public void PatchThatDoesNotReachItsVersionIsMarkedFailed()
        {
            Reset();
            // This patch reports success through patch_history and dbupdatestatus but never raises
            // db_version, so the version check decides the outcome.
            File.WriteAllText(ServerFile(@"DBUpdates\011136001.SQL"),
                "SPOOL &5\nINSERT INTO gateway.patch_history (patch_version, status, applied_on) VALUES ('011136001', 1, now());\nUPDATE dbupdatestatus SET updstatus = 1;\nSPOOL OFF\nEXIT\n");
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                using (TordarixUpdater form = ShowAvailableUpdates(dialogs))
                {
                    var updates = Get<AutoUpdateCollection.UpdateListDataTable>(form, "_availableDBUpdates");
                    updates[0].Selected = 1;

                    Click(form, "btnApplyDBUpdates");

                    Assert.True(dialogs.Any("Error occured while downloading or applying update 11.136.1"));
                    Assert.True(dialogs.Any("Error occured while downloading or applying database updates."));
                    // The row is marked Failed, the version stays at 11.136.0 and the patch's
                    // history status ends as 0 even though the script wrote 1.
                    Assert.Equal("Failed", updates[0].Status);
                    Assert.Equal("11.136.0", Database("SELECT db_version FROM gateway.packdef"));
                    Assert.Equal(0, Database("SELECT status FROM gateway.patch_history WHERE patch_version = '011136001'"));
                }
            });
        }

        [Fact]
        public void SelectingAnUpdateMarksTheEarlierOnesAndClearingOneClearsTheLaterOnes()
        {
            Reset();
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                using (TordarixUpdater form = ShowAvailableUpdates(dialogs))
                {
                    var grid = Get<DataGridView>(form, "dgvUpdates");
                    var updates = Get<AutoUpdateCollection.UpdateListDataTable>(form, "_availableDBUpdates");
                    int selectColumn = Get<DataGridViewColumn>(form, "collSelect").Index;

                    // Each row's value is changed before the click handler runs, so the handler
                    // sees the state a click leaves behind.
                    updates[2].Selected = 1;
                    Call(form, "dgvUpdates_CellContentClick", grid, new DataGridViewCellEventArgs(selectColumn, 2));
                    // Selecting row 2 also selects rows 0 and 1, keeping the selected patches a
                    // contiguous prefix.
                    Assert.Equal(new[] { 1, 1, 1 }, updates.Select(r => r.Selected));

                    updates[1].Selected = 0;
                    Call(form, "dgvUpdates_CellContentClick", grid, new DataGridViewCellEventArgs(selectColumn, 1));
                    // Clearing row 1 also clears row 2 after it, while row 0 stays selected.
                    Assert.Equal(new[] { 1, 0, 0 }, updates.Select(r => r.Selected));
                }
            });
        }

        [Fact]
        public void OLAPUpdateIsNotRequiredAtTheSameVersionAndReachesTheSchemaSyncBelowIt()
        {
            Reset();
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                using (TordarixUpdater form = OpenMainWindow())
                {
                    // Production and OLAP versions are both 1 here, so the first update attempt is
                    // refused as not required.
                    Assert.Equal("1", Text(form, "lblMISOLAPVersion"));
                    Click(form, "btnOLAPDBUpdate");
                    Assert.True(dialogs.Any("Production database OLAP version is same as OLAP database version. Update is not required."));

                    // Lowering the misretail mis_version to 0 lets the update go ahead as far as
                    // the template table sync, which fails in this fixture, so no completion
                    // message follows.
                    Database("UPDATE packdef SET mis_version = '0'", "misretail");
                    Click(form, "btnOLAPDBUpdate");
                    Assert.True(dialogs.Any("ERROR occured in Template table synchronization."));
                    Assert.False(dialogs.Any("OLAP database update complete."));
                }
            });
        }

        [Fact]
        public void CustomPatchIsRefusedWhenMissingOrNotSQLAndReportsSuccessOnlyWhenTheDatabaseSaysSo()
        {
            Reset();
            string folder = Path.Combine(Path.GetTempPath(), "custom patches");
            string output = Path.Combine(folder, "script output");
            // The folder is rebuilt from scratch so output files from an earlier run cannot break
            // the single-file check at the end.
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
            Directory.CreateDirectory(output);
            string goodPatch = Path.Combine(folder, "good.sql");
            string badPatch = Path.Combine(folder, "bad.sql");
            // Both folder names contain spaces; the good patch quotes its &5 spool target and sets
            // updstatus to 1, while the bad one does neither.
            File.WriteAllText(goodPatch, "SPOOL \"&5\"\nUPDATE gateway.packdef SET reason = 'custom';\nUPDATE dbupdatestatus SET updstatus = 1;\nSPOOL OFF\nEXIT\n");
            File.WriteAllText(badPatch, "SPOOL &5\nUPDATE gateway.packdef SET reason = 'bad';\nSPOOL OFF\nEXIT\n");
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "");

            Ui.Run(() =>
            {
                using (TordarixUpdater form = OpenMainWindow())
                {
                    var patchField = Get<TextBox>(form, "txtCustomPatch");
                    Get<TextBox>(form, "txtScriptRunOutputPath").Text = output;
                    // The attempts run in order: empty path, a .txt file, the failing patch, then
                    // the good patch, each expecting its own message.
                    foreach (var attempt in new[] { "", Path.Combine(folder, "notes.txt"), badPatch, goodPatch })
                    {
                        // A fresh Dialogs per attempt lets Assert.Single check that each attempt
                        // raises exactly one message.
                        using (var dialogs = new Dialogs())
                        {
                            patchField.Text = attempt;
                            Click(form, "btnApplyCustomPatch");
                            string expected = attempt == "" ? "Please select a custom patch." : attempt.EndsWith(".txt") ? "Please select .sql file." : attempt == goodPatch ? "Custom patch successfully executed." : "Error occured while running custom patch.";
                            Assert.StartsWith(expected, Assert.Single(dialogs.Texts));
                        }
                    }
                    // The good patch ran last, so its reason value is the one left behind, and
                    // only it produced a good_ScriptOutput file.
                    Assert.Equal("custom", Database("SELECT reason FROM gateway.packdef"));
                    Assert.Single(Directory.GetFiles(output, "good_ScriptOutput_*.txt"));
                }
            });
        }
    }
}
