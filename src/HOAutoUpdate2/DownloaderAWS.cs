using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Amazon;
using Amazon.Runtime;
using Amazon.S3;
using Amazon.S3.Model;

namespace HOAutoUpdate2
{
    /// <summary>
    /// Downloader for Mirror 3, the Amazon S3 bucket update-files.
    /// Remote paths are given as for the FTP mirrors (HOUpdates\Tordarix.lst) and are turned into S3 keys (HOUpdates/Tordarix.lst).
    /// </summary>
    public class DownloaderAWS : DownloaderBase
    {
        /// <summary>
        /// Used by LoadDownloaderSource as the bucket for every key this downloader builds.
        /// </summary>
        private const string Mirror3BucketName = "update-files";
        private const string Mirror3RegionName = "ap-south-1";

        /// <summary>
        /// Null until LoadDownloaderSource runs; CreateClient refuses to build a client while it is
        /// empty.
        /// </summary>
        private string bucketName = null;
        private RegionEndpoint region = null;
        private string serviceURL = null;
        private string accessKey = null;
        private string secretKey = null;
        /// <summary>
        /// Set only while Download copies the object; cleared in its finally so no field refers to
        /// a disposed response.
        /// </summary>
        private GetObjectResponse s3Response = null;
        private Stream s3Stream = null;
        private int bufferSize = 2048;
        /// <summary>
        /// True from the start of a call until its finally, so it is reset even when the call
        /// throws.
        /// </summary>
        private bool isS3Busy = false;
        /// <summary>
        /// Set by Abort and checked between buffer reads in Download. Download clears it on entry,
        /// so an Abort made before Download starts has no effect.
        /// </summary>
        private bool isAbortCalled = false;

        public DownloaderAWS()
        {
            ResponseTimeout = 60;
            ActionTimeout = 60;
        }

        public override event EventHandler<ProgressEventArgs> DownloadProgress;
        protected void OnDownloadProgress(ProgressEventArgs e)
        {
            if (DownloadProgress != null)
                DownloadProgress(this, e);
        }

        public bool IsS3Busy
        {
            get { return isS3Busy; }
        }

        /// <summary>
        /// Loads the bucket, endpoint and credentials as per the download source specified
        /// </summary>
        /// <param name="source">Source can be Mirror3 only</param>
        public override void LoadDownloaderSource(DownloaderBase.DownloadSource source)
        {
            // Any other source throws and leaves the previous bucket, endpoint and keys in place.
            if (source != DownloadSource.Mirror3)
                throw new ArgumentException(string.Format("{0} is not an S3 download source.", source), "source");

            bucketName = Mirror3BucketName;
            region = RegionEndpoint.GetBySystemName(Mirror3RegionName);
            // ReadAppSetting returns null for a missing or blank setting. A null service URL
            // selects the regional endpoint, and null keys select anonymous access in
            // CreateClient.
            serviceURL = ReadAppSetting("S3ServiceURL");
            accessKey = ReadAppSetting("S3AccessKey");
            secretKey = ReadAppSetting("S3SecretKey");
            if (!string.IsNullOrEmpty(serviceURL))
            {
                // The trailing slash is trimmed so HostInUse has exactly one slash before the
                // bucket: "X/" and "X" both give "X/<bucket>/".
                serviceURL = serviceURL.TrimEnd('/');
                // Path-style form, matching ForcePathStyle in CreateClient.
                HostInUse = serviceURL + "/" + bucketName + "/";
            }
            else
            {
                // Virtual-hosted form of the bucket address in its region.
                HostInUse = string.Format("https://{0}.s3.{1}.amazonaws.com/", bucketName, Mirror3RegionName);
            }
        }

        /// <summary>
        /// Downloads a file from the bucket
        /// </summary>
        /// <param name="remoteFile">File name to be downloaded including full remote path</param>
        /// <param name="localFile">File name to be created including full local path</param>
        /// <param name="raiseProgress">Raise DownloadProgress while copying</param>
        public override void Download(string remoteFile, string localFile, bool raiseProgress)
        {
            try
            {
                isS3Busy = true;
                isAbortCalled = false;
                // A new client per call picks up ResponseTimeout and ActionTimeout as they are
                // now.
                using (AmazonS3Client s3Client = CreateClient())
                {
                    GetObjectRequest request = new GetObjectRequest();
                    request.BucketName = bucketName;
                    request.Key = ToKey(remoteFile);
                    s3Response = s3Client.GetObject(request);
                    try
                    {
                        s3Stream = s3Response.ResponseStream;
                        // ActionTimeout is in seconds and ReadTimeout in milliseconds: 60 becomes
                        // 60000.
                        if (s3Stream.CanTimeout)
                            s3Stream.ReadTimeout = ActionTimeout * 1000;
                        // Total size for progress events; bytesDownloaded counts up to it.
                        long totalLength = s3Response.ContentLength;
                        long bytesDownloaded = 0;
                        // FileMode.Create truncates an existing local file. After an abort or a
                        // read error the partial file stays on disk.
                        using (FileStream localFileStream = new FileStream(localFile, FileMode.Create))
                        {
                            byte[] byteBuffer = new byte[bufferSize];
                            try
                            {
                                int bytesRead = s3Stream.Read(byteBuffer, 0, bufferSize);
                                while (bytesRead > 0)
                                {
                                    // Abort is checked after a read, so the chunk just read is not
                                    // written.
                                    if (isAbortCalled)
                                    {
                                        break;
                                    }

                                    localFileStream.Write(byteBuffer, 0, bytesRead);
                                    bytesDownloaded += bytesRead;
                                    if (raiseProgress)
                                    {
                                        OnDownloadProgress(new ProgressEventArgs(totalLength, bytesDownloaded, remoteFile));
                                    }

                                    bytesRead = s3Stream.Read(byteBuffer, 0, bufferSize);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Once Abort has been called, a read error counts as the abort,
                                // and Download returns normally with a partial file.
                                if (!isAbortCalled)
                                    throw;
                            }
                        }
                    }
                    finally
                    {
                        // The response is disposed before the client leaves its using block, which
                        // releases the connection even when the copy throws.
                        s3Response.Dispose();
                        s3Response = null;
                        s3Stream = null;
                    }
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                isS3Busy = false;
            }
        }

        /// <summary>
        /// Uploads a file to the bucket
        /// </summary>
        /// <param name="remoteFile">File name to be upload including full remote path</param>
        /// <param name="localFile">File name to be upload including full local path</param>
        public override void Upload(string remoteFile, string localFile)
        {
            try
            {
                isS3Busy = true;
                using (AmazonS3Client s3Client = CreateClient())
                {
                    PutObjectRequest request = new PutObjectRequest();
                    request.BucketName = bucketName;
                    request.Key = ToKey(remoteFile);
                    request.FilePath = localFile;
                    // Sends the body with a plain Content-Length instead of the SDK's aws-chunked
                    // signed payload.
                    request.UseChunkEncoding = false;
                    s3Client.PutObject(request);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                isS3Busy = false;
            }
        }

        /// <summary>
        /// Deletes an existing file; equivalent to File.Delete API
        /// </summary>
        /// <param name="deleteFile">File to be deleted including full remote path</param>
        public override void Delete(string deleteFile)
        {
            try
            {
                isS3Busy = true;
                using (AmazonS3Client s3Client = CreateClient())
                {
                    DeleteObjectRequest request = new DeleteObjectRequest();
                    request.BucketName = bucketName;
                    request.Key = ToKey(deleteFile);
                    s3Client.DeleteObject(request);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                isS3Busy = false;
            }
        }

        /// <summary>
        /// Rename a file (copy to the new name, then delete the old one)
        /// </summary>
        /// <param name="currentFileNameAndPath">Full remote path of the file to be renamed</param>
        /// <param name="newFileName">Only new file name; do not specify full path</param>
        public override void Rename(string currentFileNameAndPath, string newFileName)
        {
            try
            {
                isS3Busy = true;
                // Rename keeps the new name in the source's folder: "HOUpdates\Tordarix.lst"
                // renamed to "Old.lst" gives "HOUpdates/Old.lst".
                string sourceKey = ToKey(currentFileNameAndPath);
                int lastSlash = sourceKey.LastIndexOf('/');
                string folder = lastSlash >= 0 ? sourceKey.Substring(0, lastSlash + 1) : string.Empty;
                // A path inside newFileName is appended below that folder rather than replacing
                // it.
                string destinationKey = folder + ToKey(newFileName);
                using (AmazonS3Client s3Client = CreateClient())
                {
                    CopyObjectRequest copyRequest = new CopyObjectRequest();
                    copyRequest.SourceBucket = bucketName;
                    copyRequest.SourceKey = sourceKey;
                    copyRequest.DestinationBucket = bucketName;
                    copyRequest.DestinationKey = destinationKey;
                    // Copy comes before delete. If the copy throws, nothing changes; if the delete
                    // throws, both keys exist.
                    s3Client.CopyObject(copyRequest);

                    DeleteObjectRequest deleteRequest = new DeleteObjectRequest();
                    deleteRequest.BucketName = bucketName;
                    deleteRequest.Key = sourceKey;
                    s3Client.DeleteObject(deleteRequest);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                isS3Busy = false;
            }
        }

        /// <summary>
        /// Creates new directory (an empty "folder/" object)
        /// </summary>
        /// <param name="newDirectory">New directory name with remote full path</param>
        public override void CreateDirectory(string newDirectory)
        {
            try
            {
                isS3Busy = true;
                using (AmazonS3Client s3Client = CreateClient())
                {
                    PutObjectRequest request = new PutObjectRequest();
                    request.BucketName = bucketName;
                    // ToPrefix ends the key with "/", and the body is zero bytes, so the object
                    // acts as a folder marker.
                    request.Key = ToPrefix(newDirectory);
                    request.InputStream = new MemoryStream(new byte[0]);
                    request.UseChunkEncoding = false;
                    s3Client.PutObject(request);
                }
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                isS3Busy = false;
            }
        }

        /// <summary>
        /// Returns file created date time (the object's LastModified)
        /// </summary>
        /// <param name="fileName">File name including full path</param>
        /// <returns>Returns nullable date time object</returns>
        public override DateTime? GetFileCreatedDateTime(string fileName)
        {
            try
            {
                isS3Busy = true;
                //local time as FtpWebResponse.LastModified gives; the SDK returns the metadata's date as UTC
                return GetMetadata(fileName).LastModified.ToLocalTime();
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                isS3Busy = false;
            }
        }

        /// <summary>
        /// Returns size of the file
        /// </summary>
        /// <param name="fileName">File name including full path</param>
        /// <returns>Returns file size in long datatype</returns>
        public override long GetFileSize(string fileName)
        {
            try
            {
                isS3Busy = true;
                return GetMetadata(fileName).ContentLength;
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                isS3Busy = false;
            }
        }

        //Another method to get file size; returns the size as text
        public override string GetFileSize(string fileName, bool useSizeCommand)
        {
            try
            {
                isS3Busy = true;
                // Invariant culture keeps the digits free of group separators.
                return GetMetadata(fileName).ContentLength.ToString(CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                isS3Busy = false;
            }
        }

        /// <summary>
        /// List only names of the files and directories from the specified directory
        /// </summary>
        /// <param name="directory">Directory from which need to get the names (can be zero length for the root of the bucket)</param>
        /// <returns>Returns the names relative to the directory; directories without trailing /</returns>
        public override string[] DirectoryListSimple(string directory)
        {
            try
            {
                isS3Busy = true;
                List<string> names = new List<string>();
                foreach (ListEntry entry in ListDirectory(directory))
                {
                    names.Add(entry.Name);
                }

                return names.ToArray();
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                isS3Busy = false;
            }
        }

        /// <summary>
        /// Lists file and directory details from the specified directory
        /// </summary>
        /// <param name="directory">Remote directory (can be left blank for the root of the bucket)</param>
        /// <returns>Returns one line per entry: size (or &lt;DIR&gt;), last modified date (yyyy-MM-dd HH:mm:ss), name</returns>
        public override string[] DirectoryListDetailed(string directory)
        {
            try
            {
                isS3Busy = true;
                List<string> lines = new List<string>();
                foreach (ListEntry entry in ListDirectory(directory))
                {
                    // Directory lines fill the 19-character date column with blanks so names line
                    // up with file lines. Sizes are right-aligned in 15 characters.
                    if (entry.IsDirectory)
                        lines.Add(string.Format(CultureInfo.InvariantCulture, "{0,15} {1,-19} {2}", "<DIR>", string.Empty, entry.Name));
                    else
                        lines.Add(string.Format(CultureInfo.InvariantCulture, "{0,15} {1:yyyy-MM-dd HH:mm:ss} {2}", entry.Size, entry.LastModified, entry.Name));
                }

                return lines.ToArray();
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                isS3Busy = false;
            }
        }

        /// <summary>
        /// Returns list of files from the specified remote directory
        /// </summary>
        /// <param name="directory">Remote directory name; Can be empty for the root of the bucket</param>
        /// <returns>string array of names (files and sub directories, as FTP NLST) from remote directory</returns>
        public override string[] GetFileList(string directory)
        {
            string[] downloadFiles = null;
            try
            {
                isS3Busy = true;
                List<string> names = new List<string>();
                foreach (ListEntry entry in ListDirectory(directory))
                {
                    names.Add(entry.Name);
                }

                downloadFiles = names.ToArray();
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                isS3Busy = false;
            }

            return downloadFiles;
        }

        /// <summary>
        /// Abort the currently executing downloader tasks
        /// </summary>
        public override void Abort()
        {
            isAbortCalled = true;
        }

        /// <summary>
        /// One listed child of a directory; Size and LastModified are set only for objects, not sub
        /// folders.
        /// </summary>
        private class ListEntry
        {
            public string Name;
            public bool IsDirectory;
            public long Size;
            public DateTime LastModified;
        }

        /// <summary>
        /// Lists the objects and sub folders directly under a directory; names are relative to it
        /// </summary>
        private List<ListEntry> ListDirectory(string directory)
        {
            List<ListEntry> entries = new List<ListEntry>();
            string prefix = ToPrefix(directory);
            using (AmazonS3Client s3Client = CreateClient())
            {
                ListObjectsV2Request request = new ListObjectsV2Request();
                request.BucketName = bucketName;
                request.Prefix = prefix;
                // With the "/" delimiter, deeper keys are grouped into CommonPrefixes, so only
                // direct children come back. With prefix "HOUpdates/", the key
                // "HOUpdates/DBUpdates/011136001.SQL" yields the entry "DBUpdates".
                request.Delimiter = "/";
                ListObjectsV2Response response;
                do
                {
                    response = s3Client.ListObjectsV2(request);
                    foreach (string commonPrefix in response.CommonPrefixes)
                    {
                        ListEntry entry = new ListEntry();
                        // The prefix and the trailing slash are removed. An empty name, which can
                        // arise from a doubled slash, is dropped.
                        entry.Name = commonPrefix.Substring(prefix.Length).TrimEnd('/');
                        entry.IsDirectory = true;
                        if (entry.Name.Length > 0)
                            entries.Add(entry);
                    }

                    foreach (S3Object s3Object in response.S3Objects)
                    {
                        ListEntry entry = new ListEntry();
                        entry.Name = s3Object.Key.Substring(prefix.Length);
                        entry.Size = s3Object.Size;
                        // The SDK gives UTC; local time matches GetFileCreatedDateTime.
                        entry.LastModified = s3Object.LastModified.ToLocalTime();
                        //the "folder/" object of the directory itself is not an entry
                        if (entry.Name.Length > 0)
                            entries.Add(entry);
                    }

                    // Each ListObjectsV2 page holds at most 1000 keys; the token fetches the next
                    // page until IsTruncated is false.
                    request.ContinuationToken = response.NextContinuationToken;
                }
                while (response.IsTruncated);
            }

            // Ordinal order, so the result does not depend on the machine's culture; upper case
            // sorts before lower case.
            entries.Sort((a, b) => string.CompareOrdinal(a.Name, b.Name));
            return entries;
        }

        private GetObjectMetadataResponse GetMetadata(string fileName)
        {
            using (AmazonS3Client s3Client = CreateClient())
            {
                GetObjectMetadataRequest request = new GetObjectMetadataRequest();
                request.BucketName = bucketName;
                request.Key = ToKey(fileName);
                // The response is returned after its client is disposed; callers only read its
                // metadata properties.
                return s3Client.GetObjectMetadata(request);
            }
        }

        /// <summary>
        /// Creates the client with the current timeouts; ResponseTimeout and ActionTimeout may change after LoadDownloaderSource
        /// </summary>
        private AmazonS3Client CreateClient()
        {
            // Guards every S3 call against use before LoadDownloaderSource.
            if (string.IsNullOrEmpty(bucketName))
                throw new InvalidOperationException("LoadDownloaderSource must be called before using the S3 downloader.");

            AmazonS3Config config = new AmazonS3Config();
            if (!string.IsNullOrEmpty(serviceURL))
            {
                config.ServiceURL = serviceURL;
                // Path-style addressing puts the bucket in the URL path, as in HostInUse. The
                // mirror's region is still used to sign requests sent to the custom URL.
                config.ForcePathStyle = true;
                config.AuthenticationRegion = region.SystemName;
            }
            else
            {
                config.RegionEndpoint = region;
            }

            //Standard retry mode (3 attempts) fails over in about 2 seconds when the endpoint is down; the legacy default (4 retries) waits about 35
            config.RetryMode = RequestRetryMode.Standard;
            // Zero or negative timeouts keep the SDK defaults.
            if (ResponseTimeout > 0)
                config.Timeout = TimeSpan.FromSeconds(ResponseTimeout);
            if (ActionTimeout > 0)
                config.ReadWriteTimeout = TimeSpan.FromSeconds(ActionTimeout);

            AWSCredentials credentials;
            // Both keys are needed; if either is missing, requests go unsigned and succeed only
            // where the bucket allows public access.
            if (!string.IsNullOrEmpty(accessKey) && !string.IsNullOrEmpty(secretKey))
                credentials = new BasicAWSCredentials(accessKey, secretKey);
            else
                credentials = new AnonymousAWSCredentials();

            return new AmazonS3Client(credentials, config);
        }

        /// <summary>
        /// Turns a remote path (HOUpdates\DBUpdates/011136001.SQL) into an S3 key (HOUpdates/DBUpdates/011136001.SQL)
        /// </summary>
        private static string ToKey(string remotePath)
        {
            if (string.IsNullOrEmpty(remotePath))
                return string.Empty;

            string key = remotePath.Replace('\\', '/');
            // Loops because one Replace turns "///" into "//": "a\\\b" gives "a///b", then "a//b",
            // then "a/b".
            while (key.Contains("//"))
            {
                key = key.Replace("//", "/");
            }

            // Keys have no leading slash: "\HOUpdates\Tordarix.lst" gives
            // "HOUpdates/Tordarix.lst". A null or empty path gives "", the bucket root.
            return key.TrimStart('/');
        }

        /// <summary>
        /// Turns a remote directory into the prefix of its keys ("" for the root, else ending with /)
        /// </summary>
        private static string ToPrefix(string directory)
        {
            string prefix = ToKey(directory);
            // The empty root prefix stays empty, so a root listing covers the whole bucket.
            if (prefix.Length > 0 && !prefix.EndsWith("/", StringComparison.Ordinal))
                prefix = prefix + "/";
            return prefix;
        }

        /// <summary>
        /// A missing setting and a blank one both give null; any other value is trimmed.
        /// </summary>
        private static string ReadAppSetting(string key)
        {
            if (AppContext.AppSettings.Settings[key] == null)
                return null;

            string value = AppContext.AppSettings.Settings[key].Value;
            if (string.IsNullOrEmpty(value))
                return null;
            return value.Trim();
        }
    }
}
