/*
 * Declares the contract each downloader implements: choosing a source, transferring, deleting,
 * renaming and listing remote files, reading file dates and sizes, and aborting. The base holds
 * the timeouts in seconds. Progress is reported through the DownloadProgress event, whose
 * ProgressEventArgs carries the total size, the bytes received so far and the file name.
 */
using System;

namespace HOAutoUpdate2
{
    /// <summary>
    /// Base of the downloaders that fetch updates from an update source (FTP mirrors, S3 mirror, HOFTP.ini server)
    /// </summary>
    public abstract class DownloaderBase
    {
        public enum DownloadSource
        {
            Mirror1, Mirror2, Mirror3, IniFile
        }

        public string HostInUse { get; set; }

        /// <summary>
        /// Seconds to wait for the server's response
        /// </summary>
        public int ResponseTimeout { get; set; }

        /// <summary>
        /// Seconds to wait for one read or write
        /// </summary>
        public int ActionTimeout { get; set; }

        /// <summary>
        /// Subscribers receive ProgressEventArgs; each implementation decides whether and how often
        /// to raise it.
        /// </summary>
        public abstract event EventHandler<ProgressEventArgs> DownloadProgress;

        public abstract void LoadDownloaderSource(DownloadSource source);
        public abstract void Download(string remoteFile, string localFile, bool raiseProgress);
        public abstract void Upload(string remoteFile, string localFile);
        public abstract void Delete(string deleteFile);
        public abstract void Rename(string currentFileNameAndPath, string newFileName);
        public abstract void CreateDirectory(string newDirectory);
        /// <summary>
        /// Returns DateTime? so an implementation can report that no date is available.
        /// </summary>
        public abstract DateTime? GetFileCreatedDateTime(string fileName);
        public abstract long GetFileSize(string fileName);
        public abstract string GetFileSize(string fileName, bool useSizeCommand);
        public abstract string[] DirectoryListSimple(string directory);
        public abstract string[] DirectoryListDetailed(string directory);
        public abstract string[] GetFileList(string directory);
        public abstract void Abort();
    }

    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(long bytesToDownload, long bytesDownloaded, string fileName)
        {
            BytesToDownload = bytesToDownload;
            BytesDownloaded = bytesDownloaded;
            FileName = fileName;
        }

        /// <summary>
        /// Private setters fix the values once the constructor has set them. A handler can compare
        /// BytesDownloaded with BytesToDownload, for example 512 of 2048 for a quarter done.
        /// </summary>
        public long BytesToDownload { get; private set; }
        public long BytesDownloaded { get; private set; }
        public string FileName { get; private set; }
    }
}
