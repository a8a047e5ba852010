/*
 * Declares a WCF service contract for user login and logout, token-based session checks, a DataSet
 * of connected users and licensed-feature queries, next to an enum of download sources.
 */
using System.Data;
using System.ServiceModel;

namespace HOAutoUpdate2
{
    public enum DownloadSource
    {
        Mirror1, Mirror2, Mirror3, IniFile
    }
    
    [ServiceContract]
    public interface ILService
    {
        /// <summary>
        /// Login returns a string and also yields one through an out parameter, as Logout,
        /// CheckSession, GetConnectedUsers and IsFeatureExpired do.
        /// </summary>
        [OperationContract]
        string Login(int loginId, string userName, string userType, string machineName, string IP, System.DateTime logintime, string platform, out string outString);

        [OperationContract]
        void Logout(int loginId, string token, out string outString);

        [OperationContract]
        string CheckSession(string token, out string outString);

        [OperationContract]
        DataSet GetConnectedUsers(out string outString);

        [OperationContract]
        string GetFeatures();

        [OperationContract]
        string GetLicenseExpiry(string featureCode);

        [OperationContract]
        bool IsFeatureExpired(string featureCode, out string outString);
    }
}
