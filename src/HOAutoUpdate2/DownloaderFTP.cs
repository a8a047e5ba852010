/*
 * Gives the updater FTP access through FtpWebRequest: downloading, uploading, deleting, renaming,
 * creating directories, reading file size or timestamp, and listing directories. Each operation
 * builds its URL from the host, the optional root directory and the caller's path, attaches the
 * stored user name and password, runs a single FTP command and closes what it opened. The host and
 * credentials come from the three-argument constructor or from LoadDownloaderSource, which the
 * parameterless constructor calls with Mirror1. Every operation sets isFTPBusy on entry and clears
 * it in a finally block. Download also checks isAbortCalled between chunks, which is how Abort
 * stops a transfer.
 */
using System;
using System.IO;
using System.Net;
using System.Collections;

namespace HOAutoUpdate2
{
    public class DownloaderFTP : DownloaderBase
    {
        private string host = null;
        private string user = null;
        private string pass = null;
        /// <summary>
        /// Shared request, response and stream slots that each operation overwrites with its own
        /// objects, so two operations running at once on one instance would replace each other's
        /// objects.
        /// </summary>
        private FtpWebRequest ftpRequest = null;
        private FtpWebResponse ftpResponse = null;
        private Stream ftpStream = null;
        /// <summary>
        /// Chunk size in bytes for Download and Upload; a 5000-byte file moves as 2048, 2048 and
        /// 904 bytes, and the next read returns 0.
        /// </summary>
        private int bufferSize = 2048;
        /// <summary>
        /// Set on entry to every operation and cleared in its finally block, so IsFTPBusy reads
        /// true only while a call is in progress.
        /// </summary>
        private bool isFTPBusy = false;
        /// <summary>
        /// Written by Abort and reset to false at the start of each Download, so calling Abort
        /// before Download starts has no effect on it.
        /// </summary>
        private bool isAbortCalled = false;
        /// <summary>
        /// Only the IniFile source sets this, from an optional fourth line; when it is non-empty,
        /// every URL becomes host/root/path instead of host/path.
        /// </summary>
        private string rootDirectory = null;

        /// <summary>
        /// The host is stored exactly as given and no root directory is set; both timeouts default
        /// to 60 seconds.
        /// </summary>
        public DownloaderFTP(string hostIP, string userName, string password)
        {
            host = hostIP;
            user = userName;
            pass = password;
            ResponseTimeout = 60;
            ActionTimeout = 60;
        }

        /// <summary>
        /// Starts on the Mirror1 preset; LoadDownloaderSource can be called again later to switch
        /// sources.
        /// </summary>
        public DownloaderFTP()
        {
            LoadDownloaderSource(DownloadSource.Mirror1);
            ResponseTimeout = 60;
            ActionTimeout = 60;
        }

        public override event EventHandler<ProgressEventArgs> DownloadProgress;
        /// <summary>
        /// Raises DownloadProgress only if at least one handler is attached; Download calls it once
        /// per chunk when progress reporting is on.
        /// </summary>
        protected void OnDownloadProgress(ProgressEventArgs e)
        {
            if (DownloadProgress != null)
                DownloadProgress(this, e);
        }

        public bool IsFTPBusy
        {
            get { return isFTPBusy; }
        }

        /// <summary>
        /// Loads the credentials as per the download source specified 
        /// </summary>
        /// <param name="source">Source can be Mirror1, Mirror2 or IniFile</param>
        public override void LoadDownloaderSource(DownloaderBase.DownloadSource source)
        {
            // The three checks are independent, so only the branch matching source runs; the
            // Mirror branches leave rootDirectory untouched, so a root loaded earlier from the ini
            // file stays in use.
            if (source == DownloadSource.Mirror1)
            {
                host = @"ftp://update1.example";
                HostInUse = host;
                user = "<FTP_USER_MIRROR1>";
                pass = "<FTP_PASSWORD_MIRROR1>";
            }
            if (source == DownloadSource.Mirror2)
            {
                host = @"ftp://update2.example";
                HostInUse = host;
                user = "<FTP_USER_MIRROR2>";
                pass = "<FTP_PASSWORD_MIRROR2>";
            }

            if (source == DownloadSource.IniFile)
            {
                // The ini file is read from the application folder, with one trimmed value per
                // line: host, user name, password and, optionally, the root directory.
                string iniFile = Path.Combine(AppContext.ApplicationPath, "HOFTP.ini");
                ArrayList lines = new System.Collections.ArrayList();
                string line = string.Empty;
                if (File.Exists(iniFile))
                {
                    using (StreamReader sr = new StreamReader(iniFile))
                    {
                        while ((line = sr.ReadLine()) != null)
                            lines.Add(line.Trim());
                    }

                    // With fewer than three lines nothing changes and no message is shown, so the
                    // earlier host and credentials stay in effect.
                    if (lines.Count >= 3)
                    {
                        host = Convert.ToString(lines[0]);
                        user = Convert.ToString(lines[1]);
                        pass = Convert.ToString(lines[2]);
                        HostInUse = host;
                        // The fourth line is used only when the file has exactly four lines; with
                        // five or more lines the root directory is left as it was.
                        if (lines.Count == 4)
                        {
                            rootDirectory = Convert.ToString(lines[3]);
                        }
                    }
                }
                else
                {
                    // A missing file is reported to the user, not thrown, and the current host and
                    // credentials are kept.
                    Program.ShowMessage(string.Format("Required HOFTP.ini file not found in {0}", AppContext.ApplicationPath), System.Windows.Forms.MessageBoxIcon.Error);
                }
            }
        }

        public override void Download(string remoteFile, string localFile, bool raiseProgress)
        {
            // The size is fetched before the transfer with a separate SIZE request through
            // GetFileSize; its finally block clears isFTPBusy, so the flag is set again below.
            long totalLength = 0;
            if (raiseProgress)
                totalLength = GetFileSize(remoteFile);

            try
            {
                isFTPBusy = true;
                // Clears any earlier abort so that this download runs until Abort is called again
                // during the transfer.
                isAbortCalled = false;
                if (!string.IsNullOrEmpty(rootDirectory))
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, remoteFile));
                else
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + remoteFile);
                // The settings are in seconds and converted here to milliseconds, so the default
                // 60 becomes 60000. Timeout limits the wait for GetResponse, and ReadWriteTimeout
                // limits each stream read.
                ftpRequest.Timeout = ResponseTimeout * 1000;
                ftpRequest.ReadWriteTimeout = ActionTimeout * 1000;
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.DownloadFile;//WebRequestMethods.Ftp.DownloadFile = RETR
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                ftpStream = ftpResponse.GetResponseStream();
                // The read timeout is set only on a stream that supports timeouts, so each
                // blocking Read also waits at most ActionTimeout seconds.
                if (ftpStream.CanTimeout)
                    ftpStream.ReadTimeout = ActionTimeout * 1000;
                // FileMode.Create truncates any existing local file, so an interrupted download
                // leaves only the bytes written so far.
                FileStream localFileStream = new FileStream(localFile, FileMode.Create);
                byte[] byteBuffer = new byte[bufferSize];
                // The first read comes before the loop, so a file of zero bytes skips the loop and
                // produces an empty local file and no progress events.
                int bytesRead = ftpStream.Read(byteBuffer, 0, bufferSize);
                long localFileStreamLength = 0;
                try
                {
                    while (bytesRead > 0)
                    {
                        // The abort flag is checked once per chunk, so a blocked Read still has to
                        // return or time out before the loop can stop.
                        if (isAbortCalled)
                        {
                            break;
                        }

                        localFileStream.Write(byteBuffer, 0, bytesRead);
                        bytesRead = ftpStream.Read(byteBuffer, 0, bufferSize);
                        // The event is raised after the next read has been issued, with the bytes
                        // written so far; for a 5000-byte file the events report 2048, 4096 and
                        // 5000.
                        if (raiseProgress)
                        {
                            localFileStreamLength = localFileStream.Length;
                            OnDownloadProgress(new ProgressEventArgs(totalLength, localFileStreamLength, remoteFile));
                        }                        
                    }
                }
                catch (Exception ex)
                {
                    // A read error that follows an Abort is swallowed, and the method returns
                    // normally with a partial local file. Any other error propagates after the
                    // finally block closes the streams.
                    if (!isAbortCalled)
                        throw;
                }
                finally
                {
                    // The local file, the FTP data stream and the response are closed in that
                    // order whether the loop finished, broke on abort or threw.
                    localFileStream.Close();
                    ftpStream.Close();
                    ftpResponse.Close();
                }
                ftpRequest = null;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                isFTPBusy = false;
            }
        }

        /// <summary>
        /// Uploads a file to remote server
        /// </summary>
        /// <param name="remoteFile">File name to be upload including full remote path</param>
        /// <param name="localFile">File name to be upload including full local path</param>
        public override void Upload(string remoteFile, string localFile)
        {
            try
            {
                isFTPBusy = true;
                // Uses the same URL rule as Download: host/root/path when a root is set, otherwise
                // host/path.
                if (!string.IsNullOrEmpty(rootDirectory))
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, remoteFile));
                else
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + remoteFile);
                ftpRequest.Timeout = ResponseTimeout * 1000;
                ftpRequest.ReadWriteTimeout = ActionTimeout * 1000;
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.UploadFile;//WebRequestMethods.Ftp.UploadFile = STOR
                // The upload opens the request stream, not a response, so the STOR command is sent
                // and data flows as the chunks are written.
                ftpStream = ftpRequest.GetRequestStream();
                if (ftpStream.CanTimeout)
                    ftpStream.WriteTimeout = ActionTimeout * 1000;
                // The local file is opened only after the request stream is obtained, so a missing
                // local file throws after the connection is already made.
                FileStream localFileStream = new FileStream(localFile, FileMode.Open);
                byte[] byteBuffer = new byte[bufferSize];
                int bytesRead = localFileStream.Read(byteBuffer, 0, bufferSize);
                try
                {
                    // Copies in 2048-byte chunks until the local read returns 0; there is no abort
                    // check or progress event here.
                    while (bytesRead != 0)
                    {
                        ftpStream.Write(byteBuffer, 0, bytesRead);
                        bytesRead = localFileStream.Read(byteBuffer, 0, bufferSize);
                    }
                }
                catch (Exception ex)
                {
                    throw;
                }
                finally
                {
                    localFileStream.Close();
                    ftpStream.Close();
                }
                ftpRequest = null;
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                isFTPBusy = false;
            }            
        }

        /// <summary>
        /// Deletes an existing files; equivalent to File.Delete API
        /// </summary>
        /// <param name="deleteFile">File to be deleted including full remote path</param>
        public override void Delete(string deleteFile)
        {
            try
            {
                isFTPBusy = true;
                if (!string.IsNullOrEmpty(rootDirectory))
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, deleteFile));
                else
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + deleteFile);
                // Delete, Rename, CreateDirectory and the size and timestamp requests set no
                // timeouts, so they keep the FtpWebRequest defaults instead of ResponseTimeout and
                // ActionTimeout.
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.DeleteFile;//WebRequestMethods.Ftp.DeleteFile = DELE
                // The command runs when GetResponse is called; a server refusal surfaces from here
                // as a WebException and propagates unchanged.
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                ftpResponse.Close();
                ftpRequest = null;
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                isFTPBusy = false;
            }
            
        }

        /// <summary>
        /// Rename a file
        /// </summary>
        /// <param name="currentFileNameAndPath">Full remote path of the file to be renamed</param>
        /// <param name="newFileName">Only new file name; do not specify full path</param>
        public override void Rename(string currentFileNameAndPath, string newFileName)
        {
            try
            {
                isFTPBusy = true;
                if (!string.IsNullOrEmpty(rootDirectory))
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, currentFileNameAndPath));
                else
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + currentFileNameAndPath);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.Rename;
                // RenameTo receives only the new name, and the server applies it to the file named
                // in the URL.
                ftpRequest.RenameTo = newFileName;
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                ftpResponse.Close();
                ftpRequest = null;
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                isFTPBusy = false;
            }            
        }

        /// <summary>
        /// Creates new directory
        /// </summary>
        /// <param name="newDirectory">New directory name with remote full path</param>
        public override void CreateDirectory(string newDirectory)
        {
            try
            {
                isFTPBusy = true;
                if (!string.IsNullOrEmpty(rootDirectory))
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, newDirectory));
                else
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + newDirectory);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.MakeDirectory;
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                ftpResponse.Close();
                ftpRequest = null;
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                isFTPBusy = false;
            }
        }

        /// <summary>
        /// Returns file created date time
        /// </summary>
        /// <param name="fileName">File name including full path</param>
        /// <returns>Returns nullable date time object</returns>
        public override DateTime? GetFileCreatedDateTime(string fileName)
        {
            try
            {
                isFTPBusy = true;
                if (!string.IsNullOrEmpty(rootDirectory))
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, fileName));
                else
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + fileName);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                // GetDateTimestamp sends MDTM, and the server's reply is read from
                // FtpWebResponse.LastModified, so the value is that timestamp and a successful
                // call never returns null.
                ftpRequest.Method = WebRequestMethods.Ftp.GetDateTimestamp;
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                DateTime lastModified = ftpResponse.LastModified;
                ftpResponse.Close();
                return (lastModified);
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                isFTPBusy = false;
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
                isFTPBusy = true;
                if (!string.IsNullOrEmpty(rootDirectory))
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, fileName));
                else
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + fileName);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                // The size comes from the SIZE reply and is exposed as ContentLength, so no file
                // data is transferred.
                ftpRequest.Method = WebRequestMethods.Ftp.GetFileSize;
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                long len = ftpResponse.ContentLength;
                ftpResponse.Close();
                ftpRequest = null;
                return len;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                isFTPBusy = false;
            }            
        }

        //Another method to get file size with SIZE command; If the file size is available it returns back with metadata
        public override string GetFileSize(string fileName, bool useSizeCommand)
        {
            try
            {
                isFTPBusy = true;
                if (!string.IsNullOrEmpty(rootDirectory))
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, fileName));
                else
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + fileName);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                ftpRequest.Method = WebRequestMethods.Ftp.GetFileSize;
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                // This overload reads the response body as text rather than using ContentLength;
                // the useSizeCommand argument does not change which request is sent.
                ftpStream = ftpResponse.GetResponseStream();
                StreamReader reader = new StreamReader(ftpStream);
                string line = null;
                try
                {
                    // ReadToEnd consumes the whole stream on the first pass, so the loop runs at
                    // most once; an empty body leaves line null, and null is returned.
                    while (reader.Peek() != -1)
                    {
                        line = reader.ReadToEnd();
                    }
                }
                catch (Exception ex)
                {
                    throw;
                }

                reader.Close();
                ftpStream.Close();
                ftpResponse.Close();
                ftpRequest = null;
                return line;
            }
            catch (Exception ex)
            {
                throw;
            }
            finally
            {
                isFTPBusy = false;
            }
        }
        
        /// <summary>
        /// List only names of the files and directory from the specified directory
        /// </summary>
        /// <param name="directory">Directory from which need to get the names (can be zero length if current remote directory) </param>
        /// <returns>Returns the names split by | where | is equivalent to new line</returns>
        public override string[] DirectoryListSimple(string directory)
        {
            try
            {
                isFTPBusy = true;
                if (!string.IsNullOrEmpty(rootDirectory))
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, directory));
                else
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + directory);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                // ListDirectory sends NLST, which returns names only, one per line.
                ftpRequest.Method = WebRequestMethods.Ftp.ListDirectory;
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                ftpStream = ftpResponse.GetResponseStream();
                StreamReader reader = new StreamReader(ftpStream);
                string line = string.Empty;
                try
                {
                    while (reader.Peek() != -1)
                    {
                        // Each line is followed by "|", so lines "a" and "b" become "a|b|".
                        line = line + reader.ReadLine() + "|";
                    }
                }
                catch (Exception ex)
                {
                    throw;
                }

                reader.Close();
                ftpStream.Close();
                ftpResponse.Close();
                ftpRequest = null;
                try
                {
                    // Because of the trailing separator the array ends with an empty string:
                    // "a|b|" splits into "a", "b" and "". An empty listing gives a single empty
                    // element, and a name containing "|" is split into two entries.
                    string[] Result = line.Split("|".ToCharArray());
                    return Result;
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
            finally
            {
                isFTPBusy = false;
            }
        }

        /// <summary>
        /// Lists file and directory details from the specified directory
        /// </summary>
        /// <param name="directory">Remote directory (can be left blank if current remote directory is needed)</param>
        /// <returns>Returns the details split by | where | is equivalent to new line</returns>
        public override string[] DirectoryListDetailed(string directory)
        {
            try
            {
                isFTPBusy = true;
                if (!string.IsNullOrEmpty(rootDirectory))
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, directory));
                else
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + directory);
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.UseBinary = true;
                ftpRequest.UsePassive = true;
                ftpRequest.KeepAlive = true;
                // ListDirectoryDetails sends LIST, so each entry is a raw server line in the
                // server's own format, joined and split with the same "|" scheme as
                // DirectoryListSimple.
                ftpRequest.Method = WebRequestMethods.Ftp.ListDirectoryDetails;
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                ftpStream = ftpResponse.GetResponseStream();
                StreamReader reader = new StreamReader(ftpStream);
                string line = string.Empty;
                try
                {
                    while (reader.Peek() != -1)
                    {
                        line = line + reader.ReadLine() + "|";
                    }
                }
                catch (Exception ex)
                {
                    throw;
                }

                reader.Close();
                ftpStream.Close();
                ftpResponse.Close();
                ftpRequest = null;
                try
                {
                    string[] Result = line.Split("|".ToCharArray());
                    return Result;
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
            finally
            {
                isFTPBusy = false;
            }
        }

        /// <summary>
        /// Returns list of files from the specified remote directory
        /// </summary>
        /// <param name="directory">Remote directory name; Can be empty if the current remote directory is desired</param>
        /// <returns>string array of files from remote directory</returns>
        public override string[] GetFileList(string directory)
        {
            string[] downloadFiles = null;
            try
            {
                isFTPBusy = true;
                //Create the remote connection requests
                if (!string.IsNullOrEmpty(rootDirectory))
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(string.Format(host + "/{0}/{1}", rootDirectory, directory));
                else
                    ftpRequest = (FtpWebRequest)FtpWebRequest.Create(host + "/" + directory);

                // This request uses the method's own local response object and sets neither binary
                // nor passive mode nor keep-alive, so those stay at the FtpWebRequest defaults.
                ftpRequest.Method = WebRequestMethods.Ftp.ListDirectory;

                //Credentials
                ftpRequest.Credentials = new NetworkCredential(user, pass);
                ftpRequest.Timeout = ResponseTimeout * 1000;
                ftpRequest.ReadWriteTimeout = ActionTimeout * 1000;
                FtpWebResponse response = (FtpWebResponse)ftpRequest.GetResponse();

                //Get Response Stream and Format
                Stream responseStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(responseStream);
                string names = reader.ReadToEnd();
                // Splitting on CRLF with RemoveEmptyEntries drops the trailing blank, so
                // "a\r\nb\r\n" gives "a" and "b", and an empty listing gives an empty array
                // instead of null.
                downloadFiles = names.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                //Close Response stream
                reader.Close();
                response.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                isFTPBusy = false;
            }

            return downloadFiles;
        }

        /// <summary>
        /// Abort the currently executing downloader tasks
        /// </summary>
        public override void Abort()
        {
            // This only sets the flag; Download notices it before writing its next chunk, and all
            // other operations ignore it.
            isAbortCalled = true;
        }
    }
}
