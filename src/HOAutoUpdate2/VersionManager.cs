/*
 * Keeps this installation's version data. The software version comes from SWVersion.txt beside the
 * program when that file exists. Otherwise it comes from the SW_Version column of the packdef
 * details in the database, padded by PrerequisiteChecker. All other reads and writes pass straight
 * to the one HOAutoUpdateDataAccess created in the constructor.
 */
using System;
using System.Data;
using System.IO;
using HOAutoUpdate2.Oracle;

namespace HOAutoUpdate2
{
    /// <summary>
    /// Reads and writes the database and software versions of this installation
    /// </summary>
    public class VersionManager
    {
        private HOAutoUpdateDataAccess _DAL;

        public VersionManager()
        {
            _DAL = new HOAutoUpdateDataAccess();
        }

        /// <summary>
        /// This installation's software version (padded) is kept in this file beside the program
        /// </summary>
        private static string SWVersionFilePath => Path.Combine(AppContext.ApplicationPath, "SWVersion.txt");

        public DataSet GetVersionDetails()
        {
            return _DAL.GetPackdefDetails();
        }

        public string GetSoftwareVersion()
        {
            // The file wins over the database. Its text is trimmed but not padded again, because
            // WriteSWVersion stores an already padded value.
            if (File.Exists(SWVersionFilePath))
                return File.ReadAllText(SWVersionFilePath).Trim();

            Logger.LogToFile("Software version file not found. Using the software version recorded in the database.");
            DataSet dsVersions = _DAL.GetPackdefDetails();
            // Reads the first row of the first table, so an empty result table throws here. A
            // database null becomes an empty string before padding.
            return new PrerequisiteChecker().GetPaddedVersion(Convert.ToString(dsVersions.Tables[0].Rows[0]["SW_Version"]));
        }

        public void WriteSWVersion(string paddedVersion)
        {
            File.WriteAllText(SWVersionFilePath, paddedVersion);
        }

        public void WriteSWVersionToDB(string version)
        {
            _DAL.UpdateSWVersion_Local(version);
        }

        public void WriteDBVersion(string version, string cp, string webCP)
        {
            _DAL.UpdateHODataVersion_Local(version, cp, webCP);
        }

        public void UpdatePatchHistoryStatus(string version, int status)
        {
            _DAL.UpdatePatchHistoryStatus(version, status);
        }
    }
}
