/*
 * Opens the main window on the reset fixture, checks the version, serial, database, host and
 * timeout labels, and checks that the database is locked while the window is open and unlocked
 * after it closes.
 */
using System.Windows.Forms;
using Xunit;
using static HOAutoUpdate2.Tests.TestEnvironment;

namespace HOAutoUpdate2.Tests
{
    public class MainWindowTests
    {
        [Fact]
        public void MainWindowOpensOnTheDatabaseAndUnlocksItWhenClosed()
        {
            Reset();
            Ui.Run(() =>
            {
                using (var dialogs = new Dialogs())
                using (TordarixUpdater form = OpenMainWindow(false))
                {
                    Assert.Equal("11.136.0", Text(form, "lblCurrentDBVersion"));
                    Assert.Equal("11.136.0", Text(form, "lblCurrentSWVersion"));
                    Assert.Equal("CP136", Text(form, "lblCP"));
                    Assert.Equal("HO-00042", Text(form, "lblSwSerial"));
                    Assert.Equal("localhost ; tordarix", Text(form, "lblDatabase"));
                    Assert.Equal("ftp://localhost:2121", Text(form, "lblCurrentFTPHostInUse"));
                    // 600 is the timeout the window shows when none has been saved, as after
                    // Reset.
                    Assert.Equal(600, Get<NumericUpDown>(form, "nudTimeout").Value);
                    Assert.Equal("Y", Database("SELECT locked FROM gateway.packdef"));

                    // Closing the form turns the locked flag back to N.
                    form.Close();
                    Assert.Equal("N", Database("SELECT locked FROM gateway.packdef"));
                }
            });
        }
    }
}
