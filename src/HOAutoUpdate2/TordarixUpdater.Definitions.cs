/*
 * Declares shared definitions for the updater form: a fixed updater version number and two private
 * enums naming the kinds of caller for folder copies and downloads.
 */
using DevExpress.XtraEditors;
using Oracle.ManagedDataAccess.Client;
using System.ServiceProcess;
using System.Windows.Forms;
using Ionic.Zip;
using System.ServiceModel;
using System.Net.Mail;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace HOAutoUpdate2
{
    public partial class TordarixUpdater : XtraForm
    {
        /// <summary>
        /// A decimal literal keeps its scale, so this formats as '1.50', not '1.5'.
        /// </summary>
        private static readonly decimal AUTO_UPDATE_VERSION = 1.50M;

        private enum CopyFolderCaller
        {
            ThirdPartyFilesUpdate,
            SoftwareUpdate
        }

        private enum DownloadCaller
        {
            DatabaseUpdate,
            SoftwareList,
            SoftwareUpdate,
            ThirdPartyList,
            ThirdPartyLoose,
            ThirdPartyFull,
            BlockList
        }

    }
}
