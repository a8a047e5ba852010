/*
 * Holds the updater form's prerequisite and cleanup steps: asking the licensing service over
 * net.tcp for a feature's expiry, deleting obsolete files named in a downloaded list, checking a
 * REDIS connection string and a Visual C++ 2013 registry key, and releasing the form's components.
 * The REDIS and registry checks run in two forms: PreReqChecker_011136002 folds failures into one
 * text, while PerformPreRequisiteChecks returns one CheckResult per requirement. DeleteListOfFiles
 * relies on _downloader and _swVersion being set on the form, and uses IsInsideFolder to keep
 * deletions within AppContext.InstallPath.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Data.SqlClient;
using System.Xml.Linq;
using System.Xml.XPath;
using Microsoft.Win32;
using System.Globalization;

namespace HOAutoUpdate2
{
  public partial class TordarixUpdater : DevExpress.XtraEditors.XtraForm
  {
    /// <summary>
    /// Builds a net.tcp channel to the LicenseManagerWCF endpoint at serverMachineName:serverPort
    /// and returns the service's answer for featureCode. Every failure, from connecting to the call
    /// itself, is logged and replaced by a fixed not-installed-or-not-running text, so callers
    /// always get a string and must compare its text to tell the two cases apart.
    /// </summary>
    public string GetLicenseExpiryM(string featureCode, string serverMachineName, string serverPort, string domain, string domainUserName, string domainUserPassword)
    {
      string str1 = string.Empty;
      ServiceEndpoint serviceEndpoint = (ServiceEndpoint) null;
      try
      {
        // Raised here and lowered in finally, so the log lines of this call stay indented even
        // when it fails.
        ++Logger.IndentLevel;
        Logger.LogToFile("Initiating communication with TORDARIX licensing service...");
        NetTcpBinding netTcpBinding = new NetTcpBinding();
        netTcpBinding.OpenTimeout = new TimeSpan(0, 1, 0);
        netTcpBinding.CloseTimeout = new TimeSpan(0, 0, 10);
        netTcpBinding.ReceiveTimeout = new TimeSpan(0, 2, 0);
        netTcpBinding.SendTimeout = new TimeSpan(0, 1, 0);
        netTcpBinding.TransactionFlow = false;
        netTcpBinding.TransferMode = TransferMode.Buffered;
        netTcpBinding.TransactionProtocol = TransactionProtocol.OleTransactions;
        netTcpBinding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
        // Buffer and message limits are set to int.MaxValue so a large reply is not rejected by
        // the default size quotas.
        netTcpBinding.MaxBufferPoolSize = (long) int.MaxValue;
        netTcpBinding.MaxBufferSize = int.MaxValue;
        netTcpBinding.MaxConnections = 10;
        netTcpBinding.MaxReceivedMessageSize = (long) int.MaxValue;
        string str3 = "net.tcp://" + serverMachineName + ":" + serverPort + "/LicenseManagerWCF";
        serviceEndpoint = new ServiceEndpoint(ContractDescription.GetContract(typeof (ILService)), (System.ServiceModel.Channels.Binding) netTcpBinding, new EndpointAddress(str3));
        using (ChannelFactory<ILService> channelFactory = new ChannelFactory<ILService>((ServiceEndpoint) serviceEndpoint))
        {
          // Explicit Windows credentials are set only when both user name and password are
          // non-empty; otherwise the factory keeps its default client credentials.
          if (!string.IsNullOrEmpty(domainUserName) && !string.IsNullOrEmpty(domainUserPassword))
          {
            channelFactory.Credentials.Windows.ClientCredential.Domain = domain;
            channelFactory.Credentials.Windows.ClientCredential.UserName = domainUserName;
            channelFactory.Credentials.Windows.ClientCredential.Password = domainUserPassword;
          }
          channelFactory.Open();
          ILService channel = channelFactory.CreateChannel();
          Logger.LogToFile("Requesting data from TORDARIX licensing service...");
          str1 = channel.GetLicenseExpiry(featureCode);
          Logger.LogToFile("Data obtained from TORDARIX licensing service...");
          channelFactory.Close();
        }
      }
      catch (Exception ex)
      {
        Logger.LogToFile("Communication failed with TORDARIX licensing service.\nReason: " + ex.Message);
        str1 = "License Service is either not installed or not running";
      }
      finally
      {
        --Logger.IndentLevel;
      }
      return str1;
    }

    /// <summary>
    /// Downloads HOUpdates\FilesToDelete.lst to the temp folder and deletes each listed file whose
    /// version is at or below _swVersion. A download failure is shown and rethrown, but failures
    /// while reading the list or deleting files are only logged, so the update goes on.
    /// </summary>
    private void DeleteListOfFiles()
    {
      string remoteFileName = "HOUpdates\\FilesToDelete.lst";
      string localFileName = Path.Combine(AppContext.ApplicationTempPath, "FilesToDelete.lst");
      try
      {
        // The size is read and discarded; a missing or unreachable remote list throws at this call
        // and is rethrown below.
        this._downloader.GetFileSize(remoteFileName);
        this._currentDownloadCaller = TordarixUpdater.DownloadCaller.SoftwareUpdate;
        this._downloader.Download(remoteFileName, localFileName, true);
      }
      catch (Exception ex)
      {
        Logger.LogError(ex);
        Program.ShowException(string.Format("Error occured while getting obsolete file list from update server.", this._dataVersion), ex);
        throw;
      }
      if (!File.Exists(localFileName))
      {
        Logger.LogToFile("Obsolete file deletion list not found.");
      }
      else
      {
        Logger.LogToFile("Obsolete file deletion list found. Start processing...");
        List<string> filesToDelete = new List<string>();
        try
        {
          string line;
          using (StreamReader streamReader = new StreamReader(localFileName))
          {
            while ((line = streamReader.ReadLine()) != null)
            {
              // Each line is path,version; lines with fewer than two fields are skipped and fields
              // after the second are ignored.
              string[] entry = line.Split(',');
              if (entry.Length >= 2)
              {
                string version = entry[1];
                // Versions compare as text, ignoring case. With _swVersion 011136002, an entry of
                // 011136001 or 011136002 is deleted and 011136003 is kept. This matches numeric
                // order only while both have the same number of digits.
                if (string.Compare(version, this._swVersion, true, CultureInfo.InvariantCulture) <= 0)
                {
                  string path = Path.Combine(AppContext.InstallPath, entry[0]);
                  // Entries that resolve outside the install folder, such as ..\x.dll, are logged
                  // and never deleted.
                  if (!TordarixUpdater.IsInsideFolder(AppContext.InstallPath, path))
                  {
                    Logger.LogToFile(string.Format("Entry '{0}' in file deletion list is outside the install folder and is skipped.", entry[0]));
                    continue;
                  }
                  if (File.Exists(path))
                    filesToDelete.Add(path.Trim());
                }
              }
            }
          }
          if (filesToDelete.Count == 0)
            return;
          Logger.LogToFile("Start deleting file in file deletion list...");
          foreach (string filePath in filesToDelete)
          {
            try
            {
              // Read-only files are made normal first because File.Delete throws on them. A
              // failure here is only logged, and deletion is still tried.
              if ((File.GetAttributes(filePath) & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                File.SetAttributes(filePath, FileAttributes.Normal);
            }
            catch (Exception ex)
            {
              Logger.LogToFile(string.Format("COULD NOT SET ATTRIBUTE FOR {0}. FILE DELETION MIGHT FAIL", filePath));
              Logger.LogError(ex);
            }
            bool deletionAborted = false;
            // Repeats the delete until it succeeds or the user picks Abort or Ignore. Retry loops
            // back, and a dialog result matching none of the three also retries.
            while (true)
            {
              try
              {
                File.Delete(filePath);
                Logger.LogToFile(string.Format("File '{0}' is deleted", filePath));
                break;
              }
              catch (Exception ex)
              {
                Logger.LogToFile(string.Format("File '{0}' cannot be deleted.\n\nReason: {1}", filePath, ex.Message));
                DialogResult dialogResult = Program.ShowMessage(string.Format("An error occured while deleting unused file '{0}'.", filePath), MessageBoxIcon.Question, MessageBoxButtons.AbortRetryIgnore);
                if (dialogResult == DialogResult.Abort)
                {
                  MessageBox.Show("File deletion is aborted by the user. Unused file deletion process cannot continue.\nHowever, software update process will continue without this.", "AutoUpdate", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                  Logger.LogToFile("File deletion is aborted by the user.");
                  deletionAborted = true;
                  break;
                }
                if (dialogResult == DialogResult.Ignore)
                {
                  MessageBox.Show(string.Format("Deletion of file '{0}' is ignored by the user. Rest of the unused files will be deleted now excluding this.", filePath), "AutoUpdate", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                  Logger.LogToFile(string.Format("Deletion of file '{0}' is ignored by the user.", filePath));
                  break;
                }
                if (dialogResult == DialogResult.Retry)
                  continue;
              }
            }
            // Abort throws out of the loop so no further files are tried; the catch below only
            // logs it, letting the update continue as the message says.
            if (deletionAborted)
              throw new Exception("File deletion was aborted by the user.");
          }
          Logger.LogToFile("File deletion list processing complete.");
        }
        catch (Exception ex)
        {
          Logger.LogError(ex);
        }
      }
    }

    /// <summary>
    /// Reports whether path resolves to a location under baseFolder, with an empty baseFolder
    /// meaning the current directory. A trailing separator is added to the root so that C:\App2\x
    /// is not taken as inside C:\App. Any path that GetFullPath rejects counts as outside.
    /// </summary>
    private static bool IsInsideFolder(string baseFolder, string path)
    {
      try
      {
        string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
          root += Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(path.Trim());
        return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
      }
      catch (Exception)
      {
        return false;
      }
    }

    /// <summary>
    /// Looks for WebAPI\Web.config in the parent of the current working directory and returns true
    /// only when its connectionStrings hold a non-empty Tordarix.Redis.Cache entry. A missing file
    /// shows a message box and returns false. An add element without a name attribute throws, and
    /// each caller catches that exception.
    /// </summary>
    public bool IsRedisInstalled()
    {
      DirectoryInfo directoryInfo = new DirectoryInfo(Directory.GetCurrentDirectory());
      string fullName = directoryInfo.Parent.FullName;
      string webConfigPath = Path.Combine(fullName, "WebAPI\\Web.config");
      if (!File.Exists(webConfigPath))
      {
        MessageBox.Show("Unable to find Web.config in WebAPI folder.");
        return false;
      }
      XAttribute redisConnectionString = XDocument.Load(webConfigPath).Descendants("connectionStrings").Descendants("add").Where(o => o.Attribute("name").Value == "Tordarix.Redis.Cache").Select(o => o.Attribute("connectionString")).FirstOrDefault();
      if (redisConnectionString == null)
        return false;
      return !string.IsNullOrEmpty(redisConnectionString.Value);
    }

    /// <summary>
    /// Runs both 11.136.2 checks and returns false if either fails, with numbered reasons collected
    /// in failureReason. Each check has its own catch, so an error in one counts as that check
    /// failing without skipping the other.
    /// </summary>
    public bool PreReqChecker_011136002(out string failureReason)
    {
      failureReason = "";
      bool prerequisitesMet = true;
      try
      {
        if (!this.IsRedisInstalled())
        {
          failureReason += "1. REDIS configuration is required to update Tordarix version 11.136.2. Please check Release Notes of Tordarix version 11.136.2.";
          prerequisitesMet = false;
        }
      }
      catch (Exception ex)
      {
        failureReason += "1. REDIS configuration is required to update Tordarix version 11.136.2. Please check Release Notes of Tordarix version 11.136.2.";
        prerequisitesMet = false;
      }
      // The pair of newlines is appended whether or not the first check failed, so a passing run
      // still yields two newlines.
      failureReason = failureReason + Environment.NewLine + Environment.NewLine;
      try
      {
        if (Environment.Is64BitOperatingSystem)
        {
          RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("Software\\Classes\\Installer\\Dependencies\\{050d4fc8-5d48-4b8f-8972-47c82c46020f}");
          if (registryKey == null)
          {
            failureReason += "2. Visual C++ 2013 Runtime is not installed.";
            prerequisitesMet = false;
          }
          else
            registryKey.Close();
        }
        else
        {
          RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("Software\\Classes\\Installer\\Dependencies\\{f65db027-aff3-4070-886a-0d87064aabb1}");
          if (registryKey == null)
          {
            failureReason += "2. Visual C++ 2013 Runtime is not installed.";
            prerequisitesMet = false;
          }
          else
            registryKey.Close();
        }
      }
      catch (Exception ex)
      {
        failureReason += "2. Visual C++ 2013 Runtime is not installed.";
        prerequisitesMet = false;
      }
      return prerequisitesMet;
    }

    /// <summary>
    /// Downloads with the current _downloader, ticks the radio button for the source chosen from
    /// its HostInUse, and then returns what DownloadFactory.SwitchToOtherDownloadSource gives for
    /// that source. A download failure is logged and rethrown, so no switch happens.
    /// </summary>
    private DownloaderBase TryOtherDownloader(DownloaderBase downloader, string remoteFileName, string localFileName)
    {
      // A HostInUse of MIRROR3 or MIRROR2 selects that source; any other value, including a null
      // _downloader, falls back to Mirror1.
      DownloaderBase.DownloadSource downloadSource = this._downloader?.HostInUse == "MIRROR3" ? DownloaderBase.DownloadSource.Mirror3 : (this._downloader?.HostInUse == "MIRROR2" ? DownloaderBase.DownloadSource.Mirror2 : DownloaderBase.DownloadSource.Mirror1);
      if (this._downloader == null)
        throw new Exception("Download cannot be done.");
      try
      {
        this._downloader.Download(remoteFileName, localFileName, true);
        if (downloadSource == DownloaderBase.DownloadSource.Mirror1)
          this.rbtnFTPMirror1.Checked = true;
        else if (downloadSource == DownloaderBase.DownloadSource.Mirror2)
          this.rbtnFTPMirror2.Checked = true;
        else
          this.rbtnFTPMirror3.Checked = true;
      }
      catch (Exception ex)
      {
        Logger.LogToFile("Download failed." + Environment.MachineName + "Reason: " + ex.Message);
        throw;
      }
      return DownloadFactory.SwitchToOtherDownloadSource(downloadSource);
    }

    /// <summary>
    /// For version 011136002, returns one CheckResult per requirement, REDIS then VC++, each with
    /// Status 1 and Success or 0 and Failed; any other version gives an empty list. An exception in
    /// either check is logged and rethrown with a message naming that check, and the partial list
    /// is lost.
    /// </summary>
    public List<CheckResult> PerformPreRequisiteChecks(string version)
    {
      List<CheckResult> checkResultList = new List<CheckResult>();
      bool status = true;
      if (string.Compare(version, "011136002") == 0)
      {
        try
        {
          status = this.IsRedisInstalled();
          checkResultList.Add(new CheckResult()
          {
            Version = version,
            Status = status ? 1 : 0,
            StatusDisplay = status ? "Success" : "Failed",
            ReqCode = "REDIS",
            Requirement = "REDIS configuration is required to update Tordarix version 11.136.2",
            Detail = "To be given by QA",
            ShowButton = true,
            KBurl = "https://wiki.example/spaces/PUB/pages/370770158/How+To+Install+Redis+3.2.100"
          });
        }
        catch (Exception ex)
        {
          string message = string.Format("Prerequisite checking of redis installation cannot be done for version {0}.\n\nReason:\n{1}", version, ex.Message);
          Logger.LogToFile(message);
          throw new Exception(message);
        }
        // Reset so the VC++ result does not inherit a failed REDIS status.
        status = true;
        try
        {
          if (Environment.Is64BitOperatingSystem)
          {
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("Software\\Classes\\Installer\\Dependencies\\{050d4fc8-5d48-4b8f-8972-47c82c46020f}");
            if (registryKey == null)
              status = false;
            else
              registryKey.Close();
          }
          else
          {
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("Software\\Classes\\Installer\\Dependencies\\{f65db027-aff3-4070-886a-0d87064aabb1}");
            if (registryKey == null)
              status = false;
            else
              registryKey.Close();
          }
          checkResultList.Add(new CheckResult()
          {
            Version = version,
            Status = status ? 1 : 0,
            StatusDisplay = status ? "Success" : "Failed",
            ReqCode = "VC++",
            Requirement = "Visual C++ 2013 Runtime is required to update Tordarix version 11.136.2",
            Detail = "To be given by QA",
            ShowButton = true,
            KBurl = "https://wiki.example/spaces/PUB/pages/374013962/How+To+Install+VC+2013+Redistributable+64+bit"
          });
        }
        catch (Exception ex)
        {
          string message = string.Format("Prerequisite checking of VC++ installation cannot be done for version {0}.\n\nReason:\n{1}", version, ex.Message);
          Logger.LogToFile(message);
          throw new Exception(message);
        }
      }
      return checkResultList;
    }

    /// <summary>
    /// Designer components are released only on an explicit Dispose, not from a finalizer, before
    /// the base form cleans up.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }
  }
}
