/*
 * Checks how the chosen download source and timeout reach the form's downloader and the saved
 * configuration, and that a Mirror3 downloader fetches files with progress events. Source and
 * timeout changes are made through the form, then read back both from its _downloader and from a
 * reloaded configuration, and checked again after a fresh window opens. The last test builds a
 * downloader through DownloadFactory directly, with no form involved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static HOAutoUpdate2.Tests.TestEnvironment;

namespace HOAutoUpdate2.Tests
{
    public class DownloadSourceTests
    {
        /// <summary>
        /// Reloads the configuration before reading the key, so the value reflects what the form
        /// saved rather than what it holds in memory.
        /// </summary>
        private static string Setting(string key)
        {
            ResetConfiguration();
            return HOAutoUpdate2.AppContext.AppSettings.Settings[key].Value;
        }

        /// <summary>
        /// Presses show-updates and returns the number of rows placed in _availableDBUpdates.
        /// </summary>
        private static int ListedUpdates(TordarixUpdater form)
        {
            Click(form, "btnShowAvailableUpdates");
            return Get<AutoUpdateCollection.UpdateListDataTable>(form, "_availableDBUpdates").Rows.Count;
        }

        [Fact]
        public void EachSourceGivesItsDownloaderIsSavedAndIsSelectedAgainAtTheNextStart()
        {
            Reset();
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                {
                    using (TordarixUpdater form = OpenMainWindow())
                    {
                        Click(form, "rbtnFTPMirror3");
                        Assert.IsType<DownloaderAWS>(Get<DownloaderBase>(form, "_downloader"));
                        Assert.Equal("http://localhost:4568/update-files/", Text(form, "lblCurrentFTPHostInUse"));
                        Assert.Equal("MIRROR3", Setting("FTPSource"));
                        Assert.Equal(3, ListedUpdates(form));

                        Click(form, "rbtnFTPIniFile");
                        Assert.Equal("ftp://localhost:2121", Text(form, "lblCurrentFTPHostInUse"));
                        Assert.Equal("INIFILE", Setting("FTPSource"));
                        Assert.Equal(3, ListedUpdates(form));

                        // Mirror1 points at a host that cannot be reached, so the listing fails
                        // with a server error.
                        Click(form, "rbtnFTPMirror1");
                        Assert.Equal("ftp://update1.example", Text(form, "lblCurrentFTPHostInUse"));
                        // Earlier texts are cleared so the assert sees only the error raised by
                        // this listing.
                        dialogs.Texts.Clear();
                        Click(form, "btnShowAvailableUpdates");
                        Assert.True(dialogs.Any("Error occured while getting updates from update server."));

                        // Switching back to Mirror3 saves it, so the window opened after the
                        // configuration is reloaded starts with that source selected.
                        Click(form, "rbtnFTPMirror3");
                    }

                    ResetConfiguration();
                    using (TordarixUpdater form = OpenMainWindow())
                        Assert.True(Get<RadioButton>(form, "rbtnFTPMirror3").Checked);
                }
            });
        }

        [Fact]
        public void ValidatedTimeoutIsAppliedToTheDownloaderAndKeptForTheNextStart()
        {
            Reset();
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                {
                    using (TordarixUpdater form = OpenMainWindow())
                    {
                        Get<NumericUpDown>(form, "nudTimeout").Value = 120;
                        // Setting Value alone does not trigger validation, so the handler is
                        // called directly; it applies 120 to both timeouts and saves it.
                        Call(form, "nudTimeout_Validated", form, EventArgs.Empty);

                        DownloaderBase downloader = Get<DownloaderBase>(form, "_downloader");
                        Assert.Equal(120, downloader.ResponseTimeout);
                        Assert.Equal(120, downloader.ActionTimeout);
                        Assert.Equal("120", Setting("AutoUpdateTimeout"));
                    }

                    using (TordarixUpdater form = OpenMainWindow())
                        Assert.Equal(120, Get<NumericUpDown>(form, "nudTimeout").Value);
                }
            });
        }

        [Fact]
        public void MirrorThreeDownloadsFromTheBucketWithProgressAndFailsOnAMissingKey()
        {
            Reset();
            // The downloader is built outside the form, so the application context is set up first
            // through Program.InitializeContext.
            typeof(TordarixUpdater).Assembly.GetType("HOAutoUpdate2.Program").GetMethod("InitializeContext").Invoke(null, null);
            DownloaderBase downloader = DownloadFactory.GetDownloader(DownloaderBase.DownloadSource.Mirror3);
            var progress = new List<ProgressEventArgs>();
            downloader.DownloadProgress += (sender, e) => progress.Add(e);
            string local = Path.Combine(Path.GetTempPath(), "Tordarix.lst");
            string missing = Path.Combine(Path.GetTempPath(), "Missing.lst");
            File.Delete(local);
            File.Delete(missing);

            // Abort is called before downloading, and the download that follows still completes.
            downloader.Abort();
            downloader.Download(@"HOUpdates\Tordarix.lst", local, true);

            Assert.Equal(File.ReadAllText(ServerFile("Tordarix.lst")), File.ReadAllText(local));
            long size = new FileInfo(local).Length;
            // The last event reports the full file size as downloaded, and every event reports
            // that size as the total.
            Assert.Equal(size, progress.Last().BytesDownloaded);
            Assert.True(progress.All(p => p.BytesToDownload == size));
            // A key missing from the bucket throws and leaves no local file behind.
            Assert.ThrowsAny<Exception>(() => downloader.Download(@"HOUpdates\Missing.lst", missing, false));
            Assert.False(File.Exists(missing));
        }
    }
}
