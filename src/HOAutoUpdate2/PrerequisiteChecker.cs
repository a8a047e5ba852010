/*
 * Decides which install prerequisites apply to a target version and checks whether each is present
 * on this machine. PerformPreRequisiteChecks stores the version and, for one version only, runs
 * PerformRequirementCheck for Redis and then for VC++. Each check calls a detection method and
 * turns its answer into a CheckResult; a failed result carries display text and an article link.
 * Redis is detected through a connection string in a Web.config file, and VC++ through a registry
 * key. Detection errors are logged and rethrown as a plain Exception with an explanatory message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Win32;

namespace HOAutoUpdate2
{
    public class PrerequisiteChecker
    {
        public int Success { get; set; }
        public string Version { get; set; }

        /// <summary>
        /// The version is matched against the padded form that GetPaddedVersion produces, where
        /// '11.136.2' becomes '011136002'. Any other string, including '11.136.2' itself, returns
        /// an empty list. Version must be set here first because PerformRequirementCheck reads it.
        /// </summary>
        public List<CheckResult> PerformPreRequisiteChecks(string version)
        {
            Version = version;
            var result = new List<CheckResult>();
            if (String.Compare(version, "011136002") == 0)
            {
                CheckResult redisResult = this.PerformRequirementCheck("REDIS");
                
                result.Add(redisResult);

                CheckResult vcResult = this.PerformRequirementCheck("VC++");
                
                result.Add(vcResult);
            }


            return result;
        }

        public bool IsRedisInstalled(string version)
        {
            try
            {
                // The config is found relative to the process's current directory, not the
                // executable's folder: a working directory of X\Updater leads to
                // X\WebAPI\Web.config. At a drive root, Parent is null and the resulting exception
                // is wrapped by the catch below.
                var currentDir = new DirectoryInfo(Directory.GetCurrentDirectory());
                var parentPath = currentDir.Parent.FullName;
                string configPath = Path.Combine(parentPath, @"WebAPI\Web.config");
                if (!File.Exists(configPath))
                {
                    MessageBox.Show("Unable to find Web.config in WebAPI folder.");
                    return false;
                }
                var xDoc = XDocument.Load(configPath);
                // Takes the first add element under connectionStrings whose name is exactly
                // 'Tordarix.Redis.Cache'. An add element with no name attribute makes
                // Attribute("name") null and throws, which the catch turns into an exception
                // rather than a false result.
                var connectionString = xDoc.Descendants("connectionStrings").Descendants("add")
                    .Where(o => o.Attribute("name").Value == "Tordarix.Redis.Cache").Select(o => o.Attribute("connectionString")).FirstOrDefault();
                if (connectionString == null)
                {
                    return false;
                }
                var connectionStringValue = connectionString.Value;
                // An entry that exists but has an empty connectionString counts as not installed.
                return !string.IsNullOrEmpty(connectionStringValue);
            }
            catch (Exception ex)
            {
                var message = string.Format("Prerequisite checking of redis installation cannot be done for version {0}.\n\nReason:\n{1}", version, ex.Message);
                Logger.LogToFile(message);
                throw new Exception(message);
            }
           
        }

        public bool IsVCRuntimeInstalled(string version)
        {
            try
            {
                // The presence of the dependency key alone counts as installed, and no value
                // inside it is read. A different key is checked on 64-bit and on 32-bit Windows.
                if (Environment.Is64BitOperatingSystem)
                {
                    RegistryKey installEntry = Registry.LocalMachine.OpenSubKey(@"Software\Classes\Installer\Dependencies\{050d4fc8-5d48-4b8f-8972-47c82c46020f}");
                    if (installEntry == null) return false;
                    installEntry.Close();
                }
                else
                {
                    RegistryKey installEntry = Registry.LocalMachine.OpenSubKey(@"Software\Classes\Installer\Dependencies\{f65db027-aff3-4070-886a-0d87064aabb1}");
                    if (installEntry == null) return false;
                    installEntry.Close();

                }
                return true;
            }
            catch (Exception ex)
            {
                var message = string.Format("Prerequisite checking of VC++ installation cannot be done for version {0}.\n\nReason:\n{1}", version, ex.Message);
                Logger.LogToFile(message);
                throw new Exception(message);
            }

        }

        /// <summary>
        /// Only REDIS and VC++ are recognised, compared case-insensitively, and any other code
        /// returns a default CheckResult with nothing set. On success only Status and StatusDisplay
        /// are filled in, so ReqCode, Version and Detail keep their defaults, while a failure
        /// builds a fresh result with every display field. Exceptions from the detection methods
        /// are not caught here.
        /// </summary>
        public CheckResult PerformRequirementCheck(string requirementCode)
        {
            var cr = new CheckResult();
            if (requirementCode.ToUpper() == "REDIS")
            {
                string redisMessage = "Title:\r\n" +
                                    "\r\nRedis Cache Service required" +
                                    "\r\n" +
                                    "\r\nDetails:" +
                                    "\r\n" +
                                    "\r\nRedis is an in-memory data structure used as cache. This will enhance the performance of Tordarix Web, from Tordarix version 11.136.2 onward." +
                                    "\r\n" +
                                    "\r\nPlease click on the 'Install' button to get the Redis Service configured on this system." +
                                    "\r\n" +
                                    "\r\nIf you receive any error message while installing the feature or the prerequisite check status remains 'Failed', then please refer to the KB article 'How To: Install Redis manually' on kb.vendor.example or click on 'View Article'.";
                if (!this.IsRedisInstalled(Version))
                {
                    cr = new CheckResult
                    {
                        Version = Version,
                        Status = 0,
                        StatusDisplay = "Failed",
                        ReqCode = "REDIS",
                        Requirement = "Redis cache service required",
                        Detail = redisMessage,
                        ShowButton = true,
                        KBurl = "https://kb.vendor.example/wiki/spaces/PUB/pages/370770158/How+To+Install+Redis+manually"
                    };
                }
                else
                {
                    cr.Status = 1;
                    cr.StatusDisplay = "Success";
                }

            }
            if (requirementCode.ToUpper() == "VC++")
            {
                string vcMessage = "Title:\r\n" +
                                    "\r\nVC++ Redistributable (64 bit) required" +
                                    "\r\n" +
                                    "\r\nDetails:" +
                                    "\r\n" +
                                    "\r\nVC++ Redistributable (64 bit) installs run-time components that are required to run apps like Tordarix Web. In the future versions of Tordarix, unless VC++ Redistributable (64 bit) is installed on your system, Tordarix Web will not work." +
                                    "\r\n" +
                                    "\r\nPlease click on the 'Install' button to get the VC++ Redistributable (64 bit) configured on this system." +
                                    "\r\n" +
                                    "\r\nIf you receive any error messages while installing the feature or the prerequisite check status remains 'Failed', then please refer to the KB article 'How To: Install VC++ 2013 Redistributable (64 bit) manually' on kb.vendor.example or click on 'View Article'.";
                if (!IsVCRuntimeInstalled(Version))
                {
                    cr = new CheckResult
                    {
                        Version = Version,
                        Status = 0,
                        StatusDisplay = "Failed",
                        ReqCode = "VC++",
                        Requirement = "VC++ Redistributable (64 bit) required",
                        Detail = vcMessage,
                        ShowButton = true,
                        KBurl = "https://kb.vendor.example/wiki/spaces/PUB/pages/374013962/How+To+Install+VC+2013+Redistributable+64+bit"
                    };
                }
                else
                {
                    cr.Status = 1;
                    cr.StatusDisplay = "Success";
                }
            }
            return cr;
        }

        /// <summary>
        /// Installs nothing itself: it repeats the detection for the named requirement and returns
        /// that result, so true means the requirement is now detected. Codes are compared
        /// case-sensitively here, unlike in PerformRequirementCheck, and an unrecognised code
        /// returns true.
        /// </summary>
        public bool PerformRequirementInstall(string version, string requirementCode)
        {
            if (requirementCode == "REDIS")
            {
                return this.IsRedisInstalled(version);
            }
            if (requirementCode == "VC++")
            {
                return this.IsVCRuntimeInstalled(version);
            }
            return true;
        }

        /// <summary>
        /// Pads the first two dot-separated parts, and a third if present, to three digits and
        /// joins them, so '11.136.2' gives '011136002' and '11.136' gives '011136000'. Parts past
        /// the third are dropped, and longer parts are kept whole, so '1.1234' gives '0011234000'.
        /// Input without a dot throws on vers[1].
        /// </summary>
        public string GetPaddedVersion(string version)
        {
            if (string.IsNullOrEmpty(version))
                return "";
            var vers = version.Split('.');

            var paddedVersion = vers[0].PadLeft(3, '0');
            paddedVersion += vers[1].PadLeft(3, '0');
            paddedVersion += vers.Length > 2 ? vers[2].PadLeft(3, '0') : "000";
            return paddedVersion;
        }
    }
}
