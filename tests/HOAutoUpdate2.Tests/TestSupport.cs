/*
 * Provides the shared plumbing for the tests. TestEnvironment puts the outside state back before
 * each test: the database, update server folder, local folders, config file, registry folder and
 * shares file. It also opens the main window the way the program does, while Get, Set and Call
 * reach private members by reflection. Ui runs a test body on its own STA thread and rethrows any
 * exception on the test thread. Dialogs is created on that thread and uses a WinForms timer to
 * poll for modal forms and answer them. Parallel test execution is disabled because every test
 * shares these folders, the registry, the database and AppDomain data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using HOAutoUpdate2;
using Npgsql;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HOAutoUpdate2.Tests
{
    /// <summary>
    /// The stand-ins the tests run against, started by tests/run-tests.sh (see README)
    /// </summary>
    internal static class TestEnvironment
    {
        /// <summary>
        /// These are read from the environment on each access and are null when a variable is
        /// unset.
        /// </summary>
        public static string Stubs => Environment.GetEnvironmentVariable("TORDARIX_STUBS");
        public static string UpdateServer => Environment.GetEnvironmentVariable("TORDARIX_UPDATE_SERVER");
        public static string Shared => AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Trimming the trailing separator makes GetDirectoryName return the parent folder:
        /// "/opt/app/bin/" becomes "/opt/app/bin" and then "/opt/app".
        /// </summary>
        public static string Install => Path.GetDirectoryName(Shared.TrimEnd(Path.DirectorySeparatorChar));

        /// <summary>
        /// Puts the database, the update server tree and the installation back as they were
        /// </summary>
        public static void Reset()
        {
            // The database is reset first. The server tree is then deleted and copied afresh from
            // the stubs, so any earlier test's edits to version files disappear.
            Run("bash", Path.Combine(Stubs, "setup-db.sh"));
            Directory.Delete(UpdateServer, true);
            Run("cp", "-r", Path.Combine(Stubs, "UpdateServer"), UpdateServer);
            // The running executable is placed in the server's AutoUpdate folder so that an
            // updater download has a file to fetch.
            File.Copy(Path.Combine(Shared, "HOAutoUpdate2.exe"), ServerFile(@"AutoUpdate\HOAutoUpdate2.exe"));
            // File.Delete does not throw if the file is absent. Existing local folders are removed
            // whole.
            File.Delete(Path.Combine(Shared, "SWVersion.txt"));
            foreach (string localFolder in new[] { "ScriptOutput", "Updates", "Temp" })
            {
                if (Directory.Exists(Path.Combine(Shared, localFolder)))
                    Directory.Delete(Path.Combine(Shared, localFolder), true);
            }
            // The config file is overwritten from the .original copy, and the cached config is
            // then dropped so that the next read picks up the restored file.
            File.Copy(Path.Combine(Shared, "VeldeBex.Config.original"), Path.Combine(Shared, "VeldeBex.Config"), true);
            ResetConfiguration();
            string registry = Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH");
            if (Directory.Exists(registry))
                Directory.Delete(registry, true);
            // An empty shares file means no share exists.
            File.WriteAllText(Environment.GetEnvironmentVariable("NET_SHARES_FILE"), "");
            AppDomain.CurrentDomain.SetData("RESTART", null);
        }

        public static string ServerFile(string relativePath)
        {
            // Backslash paths become platform paths under HOUpdates, so
            // @"AutoUpdate\AutoUpdate.version" becomes
            // UpdateServer/HOUpdates/AutoUpdate/AutoUpdate.version on Linux.
            return Path.Combine(UpdateServer, "HOUpdates", relativePath.Replace('\\', Path.DirectorySeparatorChar));
        }

        public static void Run(string program, params string[] arguments)
        {
            // Each argument is wrapped in double quotes, so a path containing spaces stays a
            // single argument.
            var startInfo = new System.Diagnostics.ProcessStartInfo(program, string.Join(" ", arguments.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var process = System.Diagnostics.Process.Start(startInfo))
            {
                // Both output streams are read before waiting. Their combined text only appears in
                // the failure message.
                string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
                process.WaitForExit();
                // Any nonzero exit code fails the calling test immediately.
                Assert.True(process.ExitCode == 0, program + " failed: " + output);
            }
        }

        /// <summary>
        /// Makes AppContext read VeldeBex.Config again, as a new start of the program does
        /// </summary>
        public static void ResetConfiguration()
        {
            // Clears the private static _config field so that the next access loads the file
            // again.
            typeof(HOAutoUpdate2.AppContext).GetField("_config", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        /// <summary>
        /// Opens the main window as Program does
        /// </summary>
        public static TordarixUpdater OpenMainWindow(bool licenseCheckDone = true)
        {
            // Program is found by name in the window's assembly, and its InitializeContext runs
            // before the window is constructed, as at startup.
            typeof(TordarixUpdater).Assembly.GetType("HOAutoUpdate2.Program").GetMethod("InitializeContext").Invoke(null, null);
            var form = new TordarixUpdater();
            form.Show();
            // DoEvents processes the messages queued by Show before the test starts acting on the
            // form.
            Application.DoEvents();
            // The flag is set after Show, so code that runs during showing still sees its initial
            // value.
            if (licenseCheckDone)
                Set(form, "_licenseCheckDone", true);
            return form;
        }

        public static T Get<T>(object target, string name)
        {
            // Looks up public or private instance fields on the runtime type. An unknown name
            // makes GetField return null, and the call then fails with a NullReferenceException.
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);
        }

        public static void Set(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(target, value);
        }

        public static object Call(object target, string name, params object[] arguments)
        {
            try
            {
                // Selects the single method with this name and argument count. Two overloads with
                // the same count make Single throw.
                return target.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                    .Single(m => m.Name == name && m.GetParameters().Length == arguments.Length).Invoke(target, arguments);
            }
            catch (TargetInvocationException ex)
            {
                // Rethrows the inner exception with its original stack, so a test sees the
                // method's own error. The throw after it only ends the catch block.
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        /// <summary>
        /// Clicks a button, link or radio button of the window through the handler it is wired to
        /// </summary>
        public static void Click(TordarixUpdater form, string controlName)
        {
            object control = Get<object>(form, controlName);
            // A radio button is checked, which raises its change event. A link label gets its
            // protected OnLinkClicked with its first link, or null if it has none. Any other
            // control gets its protected OnClick, with no mouse input involved.
            if (control is RadioButton radioButton)
                radioButton.Checked = true;
            else if (control is LinkLabel linkLabel)
                typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(linkLabel, new object[] { new LinkLabelLinkClickedEventArgs(linkLabel.Links.Count > 0 ? linkLabel.Links[0] : null) });
            else
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
            // Processes messages that the handler posted before the test asserts.
            Application.DoEvents();
        }

        public static string Text(TordarixUpdater form, string controlName)
        {
            return Get<Control>(form, controlName).Text;
        }

        public static object Database(string sql, string user = "tordarix")
        {
            // With pooling off, each call opens and closes its own connection. The user name is
            // also used as the password.
            using (var connection = new NpgsqlConnection("Host=localhost;Database=tordarix;Username=" + user + ";Password=" + user + ";Pooling=false"))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(sql, connection))
                    return command.ExecuteScalar();
            }
        }
    }

    /// <summary>
    /// Runs test code on a thread of its own, as a WinForms program runs its window
    /// </summary>
    internal static class Ui
    {
        public static void Run(Action body)
        {
            // The closure stores the body's exception here, and it is read only after Join
            // returns.
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    body();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            // WinForms windows and dialogs need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // The join waits at most five minutes. On timeout the assertion fails while the thread
            // keeps running.
            Assert.True(thread.Join(TimeSpan.FromMinutes(5)), "The window did not finish within 5 minutes.");
            // Rethrowing through ExceptionDispatchInfo keeps the stack of the original failure.
            if (error != null)
                ExceptionDispatchInfo.Capture(error).Throw();
        }
    }

    /// <summary>
    /// Answers each modal message box or dialog that opens while it lives and records its text;
    /// message boxes get OK unless the answer function says otherwise
    /// </summary>
    internal sealed class Dialogs : IDisposable
    {
        /// <summary>
        /// The WinForms timer ticks through the message loop of the thread that created it, so it
        /// also fires inside a modal dialog's loop on that thread.
        /// </summary>
        private readonly System.Windows.Forms.Timer _timer;
        private readonly Func<Form, string, DialogResult> _answer;
        public readonly List<string> Texts = new List<string>();

        public Dialogs(Func<Form, string, DialogResult> answer = null)
        {
            // By default a DisplayConnectedUser form is answered with Abort and every other form
            // with OK.
            _answer = answer ?? ((form, text) => form is DisplayConnectedUser ? DialogResult.Abort : DialogResult.OK);
            _timer = new System.Windows.Forms.Timer { Interval = 100 };
            _timer.Tick += (sender, e) => AnswerOpenDialogs();
            _timer.Start();
        }

        private void AnswerOpenDialogs()
        {
            // The open forms are copied to a list first, because setting DialogResult closes a
            // form and changes Application.OpenForms.
            foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
            {
                FieldInfo messageText = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                // Message box forms carry their text in a private msgbox_text field. Other forms
                // are recorded as their type name followed by their caption.
                string text = messageText != null ? (string)messageText.GetValue(form) : form.GetType().Name + ": " + form.Text;
                Texts.Add(text);
                // Assigning DialogResult to a modal form ends its ShowDialog with that result.
                form.DialogResult = _answer(form, text);
            }
        }

        public bool Any(string part)
        {
            // Matches on a substring of any recorded text, so callers can pass only part of a
            // message.
            return Texts.Any(t => t.Contains(part));
        }

        public void Dispose()
        {
            // Stopping the timer ends the answering, so dialogs opened after the using block are
            // left unanswered.
            _timer.Stop();
            _timer.Dispose();
        }
    }
}
