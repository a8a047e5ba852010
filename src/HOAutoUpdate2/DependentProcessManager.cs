/*
 * Lists the other processes whose executable lies under AppContext.InstallPath. Each one becomes a
 * row of process id, process name, executable file name and the current user name. It walks every
 * process on the machine and skips its own. Any process whose main module cannot be read throws
 * and is left out.
 */
using System;
using System.Diagnostics;

namespace HOAutoUpdate2
{
    /// <summary>
    /// Finds the running processes started from the TORDARIX folder
    /// </summary>
    public static class DependentProcessManager
    {
        public static AutoUpdateCollection.RunningProcessesDataTable RunningProcesses()
        {
            AutoUpdateCollection.RunningProcessesDataTable processes = new AutoUpdateCollection.RunningProcessesDataTable();
            int currentProcessId = Process.GetCurrentProcess().Id;

            foreach (Process process in Process.GetProcesses())
            {
                try
                {
                    if (process.Id == currentProcessId)
                        continue;

                    string fileName = process.MainModule.FileName;
                    if (!fileName.StartsWith(AppContext.InstallPath, StringComparison.OrdinalIgnoreCase))
                        continue;

                    processes.AddRunningProcessesRow(process.Id, process.ProcessName, System.IO.Path.GetFileName(fileName), Environment.UserName);
                }
                catch (Exception)
                {
                    //Processes this user cannot inspect are not TORDARIX's
                }
                finally
                {
                    // Each Process from GetProcesses holds a handle, so each one is disposed,
                    // including skipped and failing ones.
                    process.Dispose();
                }
            }
            return processes;
        }
    }
}
