/*
 * Implements the downloader contract over HTTP web requests. Each operation builds a URL from the
 * host, an optional root directory and a relative path, attaches the stored user name and
 * password, sends one request with a fixed method string and closes what it opened. Connection
 * settings come either from the three-argument constructor or from LoadDownloaderSource, which can
 * also read them from an ini file. Request, response and stream objects live in fields that each
 * operation overwrites, so one instance runs one operation at a time. Download and Upload copy
 * data in 2 KB chunks, and Download can report progress through DownloadProgress.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace HOAutoUpdate2
{
    public class DownloaderHTTP : DownloaderBase
    {
        #region attributes

        private string host = null;
        private string user = null;
        private string pass = null;

        /// <summary>
        /// Hold the objects of the operation in progress; each method replaces them, and most set
        /// the request back to null when done.
        /// </summary>
        private HttpWebRequest _HttpRequest = null;
        private HttpWebResponse _HttpResponse = null;
        private Stream _HttpStream = null;

        // buffer for reads and writes
        private int bufferSize = 1024 * 2;
        /// <summary>
        /// Optional folder placed between the host and the path; only an ini file with exactly four
        /// lines sets it, and other sources leave an earlier value in place.
        /// </summary>
        private string rootDirectory = null;

        private bool isAbortCalled = false;

        #endregion


        #region constructor

        /// <summary>
        /// Uses the given host and credentials with no root directory; both timeouts are in seconds
        /// and become 60000 ms on each request.
        /// </summary>
        public DownloaderHTTP(string hostIP, string userName, string password)
        {
            this.host = hostIP;
            this.user = userName;
            this.pass = password;
            ResponseTimeout = 60;
            ActionTimeout = 60;
        }

        /// <summary>
        /// Starts from the Mirror1 settings; a later LoadDownloaderSource call replaces them.
        /// </summary>
        public DownloaderHTTP()
        {
            LoadDownloaderSource(DownloadSource.Mirror1);
            ResponseTimeout = 60;
            ActionTimeout = 60;
        }

        #endregion

        #region base override

        public override event EventHandler<ProgressEventArgs> DownloadProgress;

        /// <summary>
        /// Raises DownloadProgress with this instance as the sender; with no subscribers nothing
        /// happens.
        /// </summary>
        protected void OnDownloadProgress(ProgressEventArgs e)
        {
            if (this.DownloadProgress != null)
                this.DownloadProgress(this, e);
        }

        /// <summary>
        /// Each matching branch overwrites the host and credentials; a source with no branch here,
        /// such as Mirror3, keeps whatever the fields held before. Only the two mirror branches
        /// update HostInUse.
        /// </summary>
        public override void LoadDownloaderSource(DownloadSource source)
        {
            if (source == DownloadSource.Mirror1)
            {
                host = "http://update1.example";
                HostInUse = host;
                user = "<MIRROR1_USER>";
                pass = "<MIRROR1_PASSWORD>";
            }
            if (source == DownloadSource.Mirror2)
            {
                host = "http://update2.example";
                HostInUse = host;
                user = "<MIRROR2_USER>";
                pass = "<MIRROR2_PASSWORD>";
            }
            if (source == DownloadSource.IniFile)
            {
                // The ini file is read from the application folder, one trimmed value per line.
                string path = Path.Combine(AppContext.ApplicationPath, "HOFTP.ini");
                ArrayList retnArray = new ArrayList();
                string currLine = string.Empty;
                if (File.Exists(path))
                {
                    using (StreamReader reader = new StreamReader(path))
                    {
                        while ((currLine = reader.ReadLine()) != null)
                            retnArray.Add(currLine.Trim());
                    }

                    // The first value is the host, the second the user and the third the password.
                    // A fourth value becomes the root directory only when the file has exactly
                    // four lines, so adding a fifth line causes the fourth to be ignored. With
                    // fewer than three lines the fields stay unchanged and no message is shown.
                    if (retnArray.Count >= 3)
                    {
                        host = Convert.ToString(retnArray[0]);
                        user = Convert.ToString(retnArray[1]);
                        pass = Convert.ToString(retnArray[2]);

                        if(retnArray.Count==4)
                        {
                            rootDirectory = Convert.ToString(retnArray[3]);
                        }
                    }
                }
                else
                {
                    // A missing file is reported to the user but does not throw; the previous
                    // settings stay in place.
                    Program.ShowMessage(string.Format("Required HOFTP.ini file not found in {0}", AppContext.ApplicationPath), MessageBoxIcon.Error);
                }
            }
        }

        public override void Download(string remoteFile, string localFile, bool raiseProgress)
        {
            long totalSizeOfFile = 0;
            // The total for progress events comes from a separate GetFileSize request sent first;
            // without progress, no extra request is made.
            if (raiseProgress)
                totalSizeOfFile = GetFileSize(remoteFile);

            try
            {
                // With host h, root r and path a/b.txt the URL is h/r/a/b.txt; with no root it is
                // h/a/b.txt. Every operation below builds its URL the same way.
                if(string.IsNullOrEmpty(rootDirectory))
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(host + "/" + remoteFile);
                else
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(string.Format(host+"/{0}/{1}",rootDirectory,remoteFile));

                // Timeouts are held in seconds and converted to milliseconds here, so 60 becomes
                // 60000.
                _HttpRequest.Timeout = this.ResponseTimeout * 1000; 
                _HttpRequest.ReadWriteTimeout = this.ActionTimeout * 1000;
                _HttpRequest.Credentials = new NetworkCredential(user, pass);
                _HttpRequest.KeepAlive = true;
                _HttpRequest.Method = "GET";

                _HttpResponse = (HttpWebResponse)_HttpRequest.GetResponse();
                _HttpStream = _HttpResponse.GetResponseStream();

                if (this._HttpStream.CanTimeout)
                    this._HttpStream.ReadTimeout = this.ActionTimeout * 1000;
                
                // FileMode.Create replaces an existing local file; if the transfer fails, the
                // partly written file stays on disk.
                FileStream localFileStream = new FileStream(localFile, FileMode.Create);

                // loop to read & write to file
                byte[] byteBuffer = new byte[bufferSize];

                // The first chunk is read before the loop so that a read of 0, which marks the end
                // of the body, stops it at once; an empty body gives an empty file and no progress
                // event.
                int bytesRead = _HttpStream.Read(byteBuffer, 0, bufferSize);

                long filesize = 0;

                try
                {
                    // loop to read & write to file
                    while (bytesRead > 0)
                    {
                        localFileStream.Write(byteBuffer, 0, bytesRead);
                        bytesRead = _HttpStream.Read(byteBuffer, 0, bufferSize);
                        // Progress is reported after each write, with the bytes written so far as
                        // the done count; e.g. a 5000-byte body whose reads fill the buffer gives
                        // events at 2048, 4096 and 5000.
                        if (raiseProgress)
                        {
                            filesize = localFileStream.Length;
                            OnDownloadProgress(new ProgressEventArgs(totalSizeOfFile, filesize, remoteFile));
                        }

                    }
                }
                catch (Exception ex)
                {
                    throw;
                }
                finally
                {
                    // Closing in finally releases the file, stream and response even when a read
                    // or write throws.
                    localFileStream.Close();
                    _HttpStream.Close();
                    _HttpResponse.Close();
                }
                _HttpRequest = null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sends the local file as the body of a PUT request.
        /// </summary>
        public override void Upload(string remoteFile, string localFile)
        {
            try
            {
                if (string.IsNullOrEmpty(rootDirectory))
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(host + "/" + remoteFile);
                else
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, remoteFile));
                
                _HttpRequest.Timeout = this.ResponseTimeout * 1000;
                _HttpRequest.ReadWriteTimeout = this.ActionTimeout * 1000;
                _HttpRequest.Credentials = new NetworkCredential(user, pass);
                _HttpRequest.KeepAlive = true;
                _HttpRequest.Method = "PUT";

                // The body is written to the request stream first; the response is fetched only
                // after that stream is closed, which completes the request.
                _HttpStream = _HttpRequest.GetRequestStream();

                if (this._HttpStream.CanTimeout)
                    this._HttpStream.WriteTimeout = this.ActionTimeout * 1000;
                    
                // The local file must exist; it is opened read-only and sent in 2 KB chunks, and
                // an empty file sends no bytes.
                FileStream localFileStream = new FileStream(localFile, FileMode.Open, FileAccess.Read);
                
                // loop to read & write to file
                byte[] byteBuffer = new byte[bufferSize];

                int bytesSent = localFileStream.Read(byteBuffer, 0, bufferSize);

                try
                {
                    while (bytesSent != 0)
                    {
                        _HttpStream.Write(byteBuffer, 0, bytesSent);
                        bytesSent = localFileStream.Read(byteBuffer, 0, bufferSize);

                    }
                }
                catch (Exception ex)
                {
                    throw;
                }
                finally
                {
                    localFileStream.Close();
                    _HttpStream.Close();
                }
                // Getting the response finishes the exchange and throws a WebException if the
                // server rejects the upload; it is closed at once because only success matters.
                _HttpResponse = (HttpWebResponse)_HttpRequest.GetResponse();
                _HttpResponse.Close();
                _HttpRequest = null;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Issues a request with method DELE for the path and discards the response; any failure
        /// reaches the caller.
        /// </summary>
        public override void Delete(string deleteFile)
        {
            try
            {
                if (string.IsNullOrEmpty(rootDirectory))
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(host + "/" + deleteFile);
                else
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, deleteFile));
                
                _HttpRequest.Credentials = new NetworkCredential(user, pass);
                _HttpRequest.KeepAlive = true;
                _HttpRequest.Method = "DELE";

                _HttpResponse = (HttpWebResponse)_HttpRequest.GetResponse();
                _HttpResponse.Close();
                _HttpRequest = null;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Sends a MOVE request whose Destination header names the new location.
        /// </summary>
        public override void Rename(string currentFileNameAndPath, string newFileName)
        {
            try
            {
                if (string.IsNullOrEmpty(rootDirectory))
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(host + "/" + currentFileNameAndPath);
                else
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, currentFileNameAndPath));
                
                _HttpRequest.Credentials = new NetworkCredential(user, pass);
                _HttpRequest.KeepAlive = true;
                _HttpRequest.Method = "MOVE";
                // The new name is resolved against the current URL, so renaming h/dir/old.txt to
                // new.txt gives h/dir/new.txt, while a name starting with a slash is resolved from
                // the host root.
                _HttpRequest.Headers.Add("Destination", new Uri(_HttpRequest.RequestUri, newFileName).AbsoluteUri);

                _HttpResponse = (HttpWebResponse)_HttpRequest.GetResponse();
                _HttpResponse.Close();
                _HttpRequest = null;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Issues a request with method MKD for the new path; the response body is not read.
        /// </summary>
        public override void CreateDirectory(string newDirectory)
        {
            try
            {
                if (string.IsNullOrEmpty(rootDirectory))
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(host + "/" + newDirectory);
                else
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, newDirectory));
                
                _HttpRequest.Credentials = new NetworkCredential(user, pass);
                _HttpRequest.KeepAlive = true;
                _HttpRequest.Method = "MKD";

                _HttpResponse = (HttpWebResponse)_HttpRequest.GetResponse();
                _HttpResponse.Close();
                _HttpRequest = null;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// The date returned is the response's Last-Modified value, and a successful call never
        /// returns null.
        /// </summary>
        public override DateTime? GetFileCreatedDateTime(string fileName)
        {
            try
            {
                if (string.IsNullOrEmpty(rootDirectory))
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(host + "/" + fileName);
                else
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, fileName));
                
                _HttpRequest.Credentials = new NetworkCredential(user, pass);
                _HttpRequest.KeepAlive = true;
                _HttpRequest.Method = "MDTM";

                _HttpResponse = (HttpWebResponse)_HttpRequest.GetResponse();
                DateTime lastModified = _HttpResponse.LastModified;
                _HttpResponse.Close();

                return lastModified;
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the response's content length, which HttpWebResponse reports as -1 when the
        /// server sends none; Download uses this value as the progress total.
        /// </summary>
        public override long GetFileSize(string fileName)
        {
            try
            {
                if (string.IsNullOrEmpty(rootDirectory))
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(host + "/" + fileName);
                else
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, fileName));
                
                _HttpRequest.Credentials = new NetworkCredential(user, pass);
                _HttpRequest.KeepAlive = true;
                _HttpRequest.Method = "SIZE";

                _HttpResponse = (HttpWebResponse)_HttpRequest.GetResponse();
                long responselength = _HttpResponse.ContentLength;
                _HttpResponse.Close();
                _HttpRequest = null;
                return responselength;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns the whole response body as text rather than a number. An empty body leaves the
        /// result null, and ReadToEnd consumes everything on the first pass, so the loop runs at
        /// most once.
        /// </summary>
        public override string GetFileSize(string fileName, bool useSizeCommand)
        {
            try
            {
                if (string.IsNullOrEmpty(rootDirectory))
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(host + "/" + fileName);
                else
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, fileName));
                
                _HttpRequest.Credentials = new NetworkCredential(user, pass);
                _HttpRequest.KeepAlive = true;
                _HttpRequest.Method = "SIZE";

                _HttpResponse = (HttpWebResponse)_HttpRequest.GetResponse();
                _HttpStream = _HttpResponse.GetResponseStream();

                StreamReader reader = new StreamReader(_HttpStream);

                string fileSize = null;
                try
                {
                    while (reader.Peek() != -1)
                    {
                        fileSize = reader.ReadToEnd();
                    }
                }
                catch (Exception ex)
                {
                    throw;
                }

                reader.Close();

                _HttpStream.Close();
                _HttpResponse.Close();
                _HttpRequest = null;

                return fileSize;

            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns one element per line of the response body.
        /// </summary>
        public override string[] DirectoryListSimple(string directory)
        {

            try
            {
                if (string.IsNullOrEmpty(rootDirectory))
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(host + "/" + directory);
                else
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, directory));
                
                _HttpRequest.Credentials = new NetworkCredential(user, pass);
                _HttpRequest.KeepAlive = true;
                _HttpRequest.Method = "NLST";

                _HttpResponse = (HttpWebResponse)_HttpRequest.GetResponse();
                _HttpStream = _HttpResponse.GetResponseStream();

                StreamReader reader = new StreamReader(_HttpStream);

                string directoryList = string.Empty;
                try
                {
                    while (reader.Peek() != -1)
                    {
                        // Each line is followed by a bar and the text is then split on bars, so
                        // the array ends with an empty element. A body of lines a and b gives a, b
                        // and an empty string; an empty body gives one empty string; a line
                        // containing a bar is split further.
                        directoryList = directoryList + reader.ReadLine() + "|";
                    }
                }
                catch (Exception ex)
                {
                    throw;
                }

                reader.Close();

                _HttpStream.Close();
                _HttpResponse.Close();
                _HttpRequest = null;

                try
                {
                    string[] directoryFileArray;

                    directoryFileArray = directoryList.Split("|".ToCharArray());

                    return directoryFileArray;
                }
                catch (Exception ex)
                {
                    throw;
                }



            }
            catch (Exception ex)
            {
                throw;
            }

        }

        /// <summary>
        /// Splits lines the same way as DirectoryListSimple, but uses method LIST; the lines are
        /// returned unparsed.
        /// </summary>
        public override string[] DirectoryListDetailed(string directory)
        {
            try
            {
                if (string.IsNullOrEmpty(rootDirectory))
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(host + "/" + directory);
                else
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, directory));
                
                _HttpRequest.Credentials = new NetworkCredential(user, pass);
                _HttpRequest.KeepAlive = true;
                _HttpRequest.Method = "LIST";

                _HttpResponse = (HttpWebResponse)_HttpRequest.GetResponse();
                _HttpStream = _HttpResponse.GetResponseStream();

                StreamReader reader = new StreamReader(_HttpStream);

                string directoryRaw = string.Empty;
                try
                {
                    while (reader.Peek() != -1)
                    {
                        directoryRaw = directoryRaw + reader.ReadLine() + "|";
                    }
                }
                catch (Exception ex)
                {
                    throw;
                }

                reader.Close();

                _HttpStream.Close();
                _HttpResponse.Close();
                _HttpRequest = null;

                try
                {
                    string[] directoryList;

                    directoryList = directoryRaw.Split("|".ToCharArray());

                    return directoryList;
                }
                catch (Exception ex)
                {
                    throw;
                }
            }
            catch (Exception ex)
            {
                throw;
            }
        }


        /// <summary>
        /// Unlike the two listing methods, this one uses local response and stream objects and
        /// splits on CRLF while dropping empty entries. A body of a, b and a trailing CRLF gives
        /// exactly a and b, while lines ending in a bare LF are not split.
        /// </summary>
        public override string[] GetFileList(string directory)
        {
            string[] fileList = null;
            try
            {
                if (string.IsNullOrEmpty(rootDirectory))
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(host + "/" + directory);
                else
                    _HttpRequest = (HttpWebRequest)WebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, directory));
                
                _HttpRequest.Method = "NLST";
                _HttpRequest.Credentials = new NetworkCredential(user, pass);
                HttpWebResponse httpResponse = (HttpWebResponse)_HttpRequest.GetResponse();
                Stream httpStream = httpResponse.GetResponseStream();
                StreamReader httpReader = new StreamReader(httpStream);
                string files = httpReader.ReadToEnd();
                fileList = files.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                httpReader.Close();
                httpResponse.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return fileList;
        }

        public override void Abort()
        {
            this.isAbortCalled = true;
        }

        #endregion
    }
}
