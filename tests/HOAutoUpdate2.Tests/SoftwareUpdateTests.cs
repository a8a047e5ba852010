/*
 * Exercises software and dependency updating against the update server tree and install folder
 * that Reset prepares. Tests call button handlers through Click or private methods through Call.
 * They then assert on files in the install folder, progress bars, the window's private update
 * tables and recorded dialog texts. The helpers here read the dependency list, build paths inside
 * the install folder, and delete the two dependency files so that a check treats them as missing.
 * The last test opens the window twice, first with a server version the window treats as no update
 * and then with one that triggers download and restart.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static HOAutoUpdate2.Tests.TestEnvironment;

namespace HOAutoUpdate2.Tests
{
    public class SoftwareUpdateTests
    {
        /// <summary>
        /// Reads the Name of each row in _availableThirdPartyUpdates in table order, so assertions
        /// on the array check order as well as content.
        /// </summary>
        private static string[] ListedDependencies(TordarixUpdater form)
        {
            return Get<AutoUpdateCollection.ThirdPartyFileListDataTable>(form, "_availableThirdPartyUpdates").Select().Cast<AutoUpdateCollection.ThirdPartyFileListRow>().Select(r => r.Name).ToArray();
        }

        private static string InstallFile(string name)
        {
            return Path.Combine(Install, name);
        }

        /// <summary>
        /// File.Delete does not throw for an absent file, so this works whether or not the files
        /// exist.
        /// </summary>
        private static void RemoveDependencyFiles()
        {
            File.Delete(InstallFile("Tordarix.Interop.dll"));
            File.Delete(InstallFile("Tordarix.Barcode.dll"));
        }

        [Fact]
        public void DownloadFetchesThePackageOfTheDatabaseVersionAndStopsWhereMonoRefusesTheAccessRule()
        {
            Reset();
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                using (TordarixUpdater form = OpenMainWindow())
                {
                    // A single click runs the download and then reaches the extract step, where
                    // clearing the extract path fails. That failure is reported in a message box,
                    // which the test expects.
                    Click(form, "btnDownloadSW");

                    Assert.True(File.Exists(Path.Combine(HOAutoUpdate2.AppContext.DownloadedSWUpdatesPath, "011136000.zip")));
                    // The progress bar reaching 100 shows the download finished before the extract
                    // error.
                    Assert.Equal(100, Get<ProgressBar>(form, "pgrDownloadSW").Value);
                    Assert.True(dialogs.Any("Error occured while clearing extract path."));
                }
            });
        }

        [Fact]
        public void CopyFolderCopiesTheExtractedFilesAndSubfoldersIntoTheInstallFolder()
        {
            Reset();
            // The extract tree is rebuilt from scratch in the temp folder, so leftovers from an
            // earlier run cannot change what is copied.
            string extract = Path.Combine(Path.GetTempPath(), "swextract");
            if (Directory.Exists(extract))
                Directory.Delete(extract, true);
            Directory.CreateDirectory(Path.Combine(extract, "Web", "bin"));
            File.WriteAllText(Path.Combine(extract, "Web", "bin", "Tordarix.Web.dll"), "web");
            File.WriteAllText(Path.Combine(extract, "Web", "Default.aspx"), "page");
            File.WriteAllText(Path.Combine(extract, "ReadMe.txt"), "root");
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                using (TordarixUpdater form = OpenMainWindow())
                {
                    // CopyFolderCaller is a private nested enum, so it is found by name and its
                    // SoftwareUpdate value is parsed from a string before being passed to
                    // CopyFolder.
                    Type caller = typeof(TordarixUpdater).GetNestedType("CopyFolderCaller", System.Reflection.BindingFlags.NonPublic);
                    Call(form, "CopyFolder", extract, Install, Enum.Parse(caller, "SoftwareUpdate"));
                    // The tree holds three files, and also three folders if the extract root is
                    // counted. The copy must set the apply progress maximum to 3.
                    Assert.Equal(3, Get<ProgressBar>(form, "pgrApplySW").Maximum);
                }
            });
            // Contents are checked after the window has closed, including the file two folders
            // deep.
            Assert.Equal("web", File.ReadAllText(InstallFile(Path.Combine("Web", "bin", "Tordarix.Web.dll"))));
            Assert.Equal("page", File.ReadAllText(InstallFile(Path.Combine("Web", "Default.aspx"))));
            Assert.Equal("root", File.ReadAllText(InstallFile("ReadMe.txt")));
        }

        [Fact]
        public void ObsoleteFilesUpToTheSoftwareVersionAreDeletedAndOutsideEntriesSkipped()
        {
            Reset();
            // Three files are written: one the delete list covers, one it lists for a later
            // version, and one reached through ".." outside the install folder.
            foreach (string name in new[] { "Obsolete.Reports.dll", "Future.Reports.dll", Path.Combine("..", "OutsideInstall.txt") })
                File.WriteAllText(InstallFile(name), "");
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                using (TordarixUpdater form = OpenMainWindow())
                    Call(form, "DeleteListOfFiles");
            });
            // Only the first file goes. The later-version file and the entry outside the folder
            // both remain.
            Assert.False(File.Exists(InstallFile("Obsolete.Reports.dll")));
            Assert.True(File.Exists(InstallFile("Future.Reports.dll")));
            Assert.True(File.Exists(InstallFile(Path.Combine("..", "OutsideInstall.txt"))));
        }

        [Fact]
        public void DependencyCheckListsMissingAndOlderFilesAndLeavesNewerOnes()
        {
            Reset();
            RemoveDependencyFiles();
            File.WriteAllText(InstallFile("Tordarix.Interop.dll"), "old");
            // This file exists but has a fixed write time, and the first check must still list it.
            File.SetLastWriteTimeUtc(InstallFile("Tordarix.Interop.dll"), new DateTime(2026, 11, 1, 0, 0, 0, DateTimeKind.Utc));
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                using (TordarixUpdater form = OpenMainWindow())
                {
                    Click(form, "btnCheckTPUpdates");
                    // Both files are listed, with the older Interop file first, and the count
                    // label shows 2.
                    Assert.Equal(new[] { "Tordarix.Interop.dll", "Tordarix.Barcode.dll" }, ListedDependencies(form));
                    Assert.Equal("2", Text(form, "lblApplicableTPUpdateCount"));

                    // After a Barcode file is written fresh, the next check drops it from the list
                    // while Interop stays.
                    File.WriteAllText(InstallFile("Tordarix.Barcode.dll"), "new");
                    Click(form, "btnCheckTPUpdates");
                    Assert.Equal(new[] { "Tordarix.Interop.dll" }, ListedDependencies(form));

                    // With chkTPFiles checked, the check lists both files again, including the one
                    // just written.
                    Get<CheckBox>(form, "chkTPFiles").Checked = true;
                    Click(form, "btnCheckTPUpdates");
                    Assert.Equal(2, ListedDependencies(form).Length);
                }
            });
        }

        [Fact]
        public void DependencyDownloadPutsTheFilesIntoTheInstallFolder()
        {
            Reset();
            RemoveDependencyFiles();
            File.WriteAllText(InstallFile("Obsolete.Reports.dll"), "");
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                using (TordarixUpdater form = OpenMainWindow())
                {
                    Click(form, "btnCheckTPUpdates");
                    // The download works from the list that the preceding check filled.
                    Click(form, "btnDownloadTP");

                    // The content matches the server's sample file, so the file came from the
                    // update server rather than staying local.
                    Assert.Equal("Tordarix interop library (sample dependency file)\n", File.ReadAllText(InstallFile("Tordarix.Interop.dll")));
                    Assert.True(File.Exists(InstallFile("Tordarix.Barcode.dll")));
                    // The loose download folder is left empty and the obsolete file is removed as
                    // part of the same download.
                    Assert.Empty(Directory.GetFiles(HOAutoUpdate2.AppContext.DownloadedThirdPartyAssembliesPathLoose, "*", SearchOption.AllDirectories));
                    Assert.False(File.Exists(InstallFile("Obsolete.Reports.dll")));

                    Click(form, "btnCheckTPUpdates");
                    // A second check finds nothing left to update and says so in the label.
                    Assert.Equal("All dependency files are updated.", Text(form, "lblDownloadTP"));
                }
            });
        }

        [Fact]
        public void NewAutoUpdateIsDownloadedAndTheProgramRestartsOnlyWhenTheServerHasAHigherVersion()
        {
            Reset();
            // With this version file in place, the window must report that no update exists and
            // show no other dialog.
            File.WriteAllText(ServerFile(@"AutoUpdate\AutoUpdate.version"), "1.50\r\n");
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                using (TordarixUpdater form = OpenMainWindow())
                {
                    Click(form, "lnkCheckNewAutoUpdate");
                    Assert.Equal(new[] { "No new update found." }, dialogs.Texts);
                }
            });

            File.WriteAllText(ServerFile(@"AutoUpdate\AutoUpdate.version"), "1.60\r\n");
            // The write time of the shared executable is captured here so that the later assertion
            // can detect its replacement.
            DateTime before = File.GetLastWriteTimeUtc(Path.Combine(Shared, "HOAutoUpdate2.exe"));
            Ui.Run(() =>
            {
                // Answering Yes to every dialog accepts the upgrade offer.
                using (var dialogs = new Dialogs((dialog, text) => DialogResult.Yes))
                using (TordarixUpdater form = OpenMainWindow())
                {
                    Click(form, "lnkCheckNewAutoUpdate");
                    Assert.True(dialogs.Any("A new version of Auto Update utility is available"));
                }
            });
            Assert.True(File.GetLastWriteTimeUtc(Path.Combine(Shared, "HOAutoUpdate2.exe")) > before);
            // The RESTART slot in AppDomain data records the restart request. Reset clears it, so
            // true here comes from this run.
            Assert.Equal(true, AppDomain.CurrentDomain.GetData("RESTART"));
        }
    }
}
