/*
 * Manages Windows folder shares by running the net share command and reading what it prints, and
 * decrypts values through HOAutoUpdateDataAccess. RunNetShare is the one place that starts the
 * process, and it throws when the command exits with a nonzero code, so CreateShare and
 * RemoveShare log only after success. GetShareName matches a full path against each listed share,
 * and IsFolderShared turns any exception from that into false plus the exception's message.
 */
using System;
using System.Diagnostics;
using System.IO;
using HOAutoUpdate2.Oracle;

namespace HOAutoUpdate2
{
    public static class Utility
    {
        /// <summary>
        /// Decrypts text with the product's cipher
        /// </summary>
        public static string Decrypt(string value)
        {
            return new HOAutoUpdateDataAccess().Decrypt(value);
        }

        /// <summary>
        /// Returns true when the folder is shared on this machine
        /// </summary>
        public static bool IsFolderShared(string path, out string errorMessage)
        {
            // A false result means either that the folder is not shared or that the listing
            // failed, and only in the failing case is errorMessage set to the exception text.
            errorMessage = string.Empty;
            try
            {
                return !string.IsNullOrEmpty(GetShareName(path));
            }
            catch (Exception ex)
            {
                errorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns the name the folder is shared under, or an empty string when it is not shared
        /// </summary>
        public static string GetShareName(string path)
        {
            // Trailing separators are dropped on both sides so that C:\Data\ and C:\Data compare
            // equal, and the comparison below ignores case.
            string fullPath = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
            foreach (string line in RunNetShare("").Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Splits at the first run of spaces or tabs into at most two columns, e.g. 'Data
                // C:\Data' gives 'Data' and 'C:\Data'. Lines with only one column are skipped.
                string[] columns = line.Split(new char[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (columns.Length == 2 && string.Compare(columns[1].Trim().TrimEnd(Path.DirectorySeparatorChar), fullPath, true) == 0)
                    return columns[0];
            }
            return string.Empty;
        }

        public static void CreateShare(string shareName, string path)
        {
            RunNetShare(string.Format("{0}=\"{1}\" /GRANT:Everyone,FULL", shareName, Path.GetFullPath(path)));
            Logger.LogToFile(string.Format("Folder '{0}' is shared as '{1}'.", path, shareName));
        }

        public static void RemoveShare(string shareName)
        {
            RunNetShare(shareName + " /DELETE /Y");
            Logger.LogToFile(string.Format("Share '{0}' is removed.", shareName));
        }

        /// <summary>
        /// Runs Windows' 'net share' command and returns what it printed
        /// </summary>
        private static string RunNetShare(string arguments)
        {
            // Trim drops the trailing space when arguments is empty, so the listing runs as plain
            // 'net share'.
            ProcessStartInfo startInfo = new ProcessStartInfo("net", ("share " + arguments).Trim());
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.RedirectStandardError = true;
            using (Process netShare = Process.Start(startInfo))
            {
                string output = netShare.StandardOutput.ReadToEnd();
                string error = netShare.StandardError.ReadToEnd();
                netShare.WaitForExit();
                if (netShare.ExitCode != 0)
                    throw new Exception(string.Format("'net share {0}' failed: {1}", arguments, error.Trim() + output.Trim()));
                return output;
            }
        }
    }
}
