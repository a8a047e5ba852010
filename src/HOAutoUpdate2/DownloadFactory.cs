/*
 * Maps a download source to a configured downloader and, for failover, moves through the mirrors
 * in a ring until one can serve a small version probe file. GetDownloader builds the object and
 * loads its source settings. SwitchToOtherDownloadSource picks the next source, gets a downloader
 * for it, probes it and calls itself again on failure, with a shared failure counter capping the
 * attempts.
 */
using System;
using System.Linq;
using System.IO;

namespace HOAutoUpdate2
{
    /// <summary>
    /// Factory for the downloaders
    /// </summary>
    public static class DownloadFactory
    {
        /// <summary>
        /// Counts failed probes for the life of the process; only the catch below increments it, so
        /// after three failures every later failover call returns null.
        /// </summary>
        private static int _retryCount;
        static DownloadFactory()
        {
            _retryCount = 0;
        }

		/// <summary>
		/// gets the DownloaderBase
		/// </summary>
		public static DownloaderBase GetDownloader(DownloaderBase.DownloadSource downloadMirror)
        {
            DownloaderBase downloader = null;

            // Mirror1, Mirror2 and IniFile get the FTP downloader and Mirror3 the AWS one; any
            // other value leaves the result null.
            if (downloadMirror == DownloaderBase.DownloadSource.Mirror1)
            {
                downloader = new DownloaderFTP();
                downloader.LoadDownloaderSource(downloadMirror);
            }
            else if (downloadMirror == DownloaderBase.DownloadSource.Mirror2)
            {
                downloader = new DownloaderFTP();
                downloader.LoadDownloaderSource(downloadMirror);
            }
            else if (downloadMirror == DownloaderBase.DownloadSource.Mirror3)
            {
                downloader = new DownloaderAWS();
                downloader.LoadDownloaderSource(downloadMirror);
            }
            else if(downloadMirror == DownloaderBase.DownloadSource.IniFile)
            {
                downloader = new DownloaderFTP();
                downloader.LoadDownloaderSource(downloadMirror);
            }

            return downloader;
        }

        //should only be used from autoupdate e.g. for failover of update source
        public static DownloaderBase SwitchToOtherDownloadSource(DownloaderBase.DownloadSource downloadMirror)
        {
            // Mirror1 moves to Mirror2, Mirror2 to Mirror3 and Mirror3 back to Mirror1; IniFile is
            // left unchanged, so the same source is probed again.
            if (downloadMirror == DownloaderBase.DownloadSource.Mirror1)
                downloadMirror = DownloaderBase.DownloadSource.Mirror2;
            else if (downloadMirror == DownloaderBase.DownloadSource.Mirror2)
                downloadMirror = DownloaderBase.DownloadSource.Mirror3;
            else if (downloadMirror == DownloaderBase.DownloadSource.Mirror3)
                downloadMirror = DownloaderBase.DownloadSource.Mirror1;

            DownloaderBase downloader = DownloadFactory.GetDownloader(downloadMirror);

            //Limit retry count to 3 to avoid undefined infinite loop
            if (_retryCount <= 2)
            {
                // Counts of 0, 1 and 2 allow a probe; e.g. starting at Mirror1, failures on
                // Mirror2, Mirror3 and Mirror1 raise the count to 3, and the next call returns
                // null.
                try
                {
                    // Fetching the version file without progress events serves as the health
                    // check; on success this downloader is handed back.
                    downloader.Download("HOUpdates\\AutoUpdate\\AutoUpdate.version", Path.Combine(AppContext.ApplicationTempPath, "AutoUpdate.version"), false);
                    return downloader;
                }
				catch (Exception ex)
                {
                    _retryCount++;
                    Logger.LogToFile("Download failed." + Environment.NewLine + " Reason:" + Environment.NewLine + ex.Message);
					return SwitchToOtherDownloadSource(downloadMirror);
                }
            }
            else
                return null;
        }
    }
}
