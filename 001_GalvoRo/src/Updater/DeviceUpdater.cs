/*
 * Fetches a zipped, password-protected update package over FTP or copies it from a local folder,
 * extracts it, and launches the shell script inside. Each step is reported through
 * UpdatePhaseProgressChange. Derived classes fill the protected address, file-name and path fields
 * that every step reads. The expected order is CheckUpdate, then StartDownloadAndUnzipAsync or
 * StartCopyAndUnzipAsync, then InstallUpdate once ready_to_install has been reported. The download
 * or copy sets updateFileLocalPath, which extraction reads, and the cancel flag and currentStatus
 * are shared between the calling code and the background tasks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GalvoRo.Serializers;
using ICSharpCode.SharpZipLib.Zip;

namespace GalvoRo.Updater
{
    public abstract class DeviceUpdater
    {
        public delegate void UpdatePhaseProgressDelegate(UpdateStatus status);

        /// <summary>
        /// Set by Cancel and by WaitForIdle, and cleared at the start of a download, a copy or a
        /// version check. The download loop checks it before each block and the unzip loop before
        /// each entry.
        /// </summary>
        private bool cancel = false;
        private readonly string ftpUsername = "<FTP_USERNAME>";
        private readonly string ftpPassword = "<FTP_PASSWORD>";

        /// <summary>
        /// Path of the downloaded or copied package. DownloadUpdateFile and StartCopyAndUnzipAsync
        /// set it and UnzipUpdateFile reads it, so one of them must run before extraction.
        /// </summary>
        private string updateFileLocalPath;
        /// <summary>
        /// Total entry count of the archive and the index of the entry being extracted, used only
        /// in the unzip progress message.
        /// </summary>
        private long unzipNumFiles = 0;
        private long unzipCurrentFileCounter = 0;
        /// <summary>
        /// Last reported status, null until the first event; WaitForIdle reads its phase to tell
        /// whether a download or unzip is still running.
        /// </summary>
        private UpdateStatus currentStatus = null;

        protected string ftpVersionFileName = string.Empty;
        protected string ftpVersionFileNameBeta = string.Empty;
        protected string ftpAddress = string.Empty;
        protected string qaLocalAddress = string.Empty;
        protected string updateFileName = string.Empty;
        protected string updateFileNameBeta = string.Empty;
        protected string updateFilePassword = string.Empty;

        // Temp download storage path
        protected string updateDestinationPath = string.Empty;

        // Firmware install script path
        protected string firmwareSHFilename = string.Empty;

        // Unzip of downloaded package
        protected string updateTempPath = string.Empty;

        protected string versionFileName = string.Empty;

        protected string deviceUsername = string.Empty;
        protected string devicePassword = string.Empty;

        public event UpdatePhaseProgressDelegate UpdatePhaseProgressChange;

        public void Cancel()
        {
            cancel = true;
        }

        public UpdateVersionInfo CheckUpdate(DeviceReleaseType releaseType)
        {
            // default value
            UpdateVersionInfo updateVersionInfo = null;

            updateVersionInfo = new UpdateVersionInfo(string.Empty, "Error", 0, DateTime.MinValue, UpdateReleaseType.release);

            // Beta checks the beta channel; any other DeviceReleaseType checks the release
            // channel. The result is null when the check failed or was cancelled.
            if (releaseType == DeviceReleaseType.beta)
                updateVersionInfo = CheckUpdateVersion(UpdateReleaseType.beta);
            else
                updateVersionInfo = CheckUpdateVersion(UpdateReleaseType.release);

            return updateVersionInfo;
        }

        public bool DownloadUpdateFile(string updateDownloadPath)
        {
            return DownloadUpdateFile(updateDownloadPath, UpdateReleaseType.release);
        }

        /// <summary>
        /// Returns true only when the whole file was received with no cancel and no error. On
        /// failure it reports an error or cancelled status instead of throwing, and finally deletes
        /// the partial file.
        /// </summary>
        public bool DownloadUpdateFile(string updateDownloadPath, UpdateReleaseType release)
        {
            cancel = false;
            bool result = false;
            Stream responseStream = null;
            WebResponse response = null;
            FtpWebRequest clsRequest = null;

            string url;

            if (release == UpdateReleaseType.beta)
            {
                url = qaLocalAddress + updateFileNameBeta;
            }
            else
            {
                url = ftpAddress + updateFileName;
            }

            // The local copy is saved under updateFileName for both channels, and extraction later
            // reads it from this same path.
            updateFileLocalPath = Path.Combine(updateDownloadPath, updateFileName);
            UpdatePhase phase = UpdatePhase.idle;

            try
            {
                // File size check
                NetworkCredential networkCredential = new NetworkCredential(ftpUsername, ftpPassword);

                WebRequest request = WebRequest.Create(url);

                // Credentials are attached to the size query only for ftp: URLs, while the
                // download request below always sets them.
                if (url.StartsWith("ftp:"))
                    request.Credentials = networkCredential;

                // The FTP SIZE command returns the remote length, which is needed before
                // downloading to compute percentages. A zero or unknown (negative) size stops here
                // with an error status.
                request.Method = "SIZE";
                long remote_file_size = 0;

                using (WebResponse response2 = request.GetResponse())
                {
                    remote_file_size = response2.ContentLength;
                }

                if (remote_file_size <= 0)
                {
                    FireUpdateChangeEvent(UpdatePhase.error, 0, "Remote update file size is 0", "Remote update file size is 0");
                    return false;
                }

                // With a URL that is not FTP the cast gives null, so the next line throws and the
                // catch reports an error.
                clsRequest = WebRequest.Create(url) as FtpWebRequest;
                clsRequest.UsePassive = true;

                clsRequest.Credentials = networkCredential;
                clsRequest.Method = "RETR"; // read file

                // Deletes all files and subfolders already in the download folder first. A missing
                // folder is not created, so File.Create then fails and the catch reports it.
                if (Directory.Exists(updateDownloadPath))
                {
                    DirectoryInfo hdDirectoryInWhichToSearch = new DirectoryInfo(updateDownloadPath);

                    FileInfo[] filesInDir = hdDirectoryInWhichToSearch.GetFiles();
                    foreach (FileInfo foundFile in filesInDir)
                    {
                        foundFile.Delete();
                    }

                    DirectoryInfo[] foldersInDir = hdDirectoryInWhichToSearch.GetDirectories();
                    foreach (DirectoryInfo foundDir in foldersInDir)
                    {
                        foundDir.Delete(true);
                    }
                }

                phase = UpdatePhase.downloading;
                FireUpdateChangeEvent(phase, 0, "0");

                response = clsRequest.GetResponse();
                responseStream = response.GetResponseStream();

                using (Stream fileStream = File.Create(updateFileLocalPath))
                {
                    byte[] buffer = new byte[10240];
                    int read;

                    // Reads in 10 KB blocks until the stream ends or cancel is set, raising a
                    // progress event after each block. For example, 512000 bytes written of
                    // 2048000 gives 512000*100/2048000 = 25%.
                    while ((read = responseStream.Read(buffer, 0, buffer.Length)) > 0 && !cancel)
                    {
                        fileStream.Write(buffer, 0, read);
                        long offset = (int)fileStream.Position;

                        FireUpdateChangeEvent(phase, (int)((offset * 100) / remote_file_size), string.Format("FW Downloading -  {0}%", (int)((offset * 100) / remote_file_size)), string.Empty);
                    }

                    fileStream.Close();
                }

                // A cancelled download leaves result false, so finally deletes the partial file
                // after the cancelled status.
                if (!cancel)
                {
                    result = true;
                }
                else if (cancel)
                {
                    FireUpdateChangeEvent(UpdatePhase.cancelled, 0, "0", "Update cancelled");
                }
            }
            catch (Exception ex)
            {
                FireUpdateChangeEvent(UpdatePhase.error, 0, "0", "Update error: " + ex.Message);
            }
            finally
            {
                // Cleanup runs on every path. Errors while deleting the file or closing the stream
                // and response are swallowed, so they do not change the value already decided.
                if (!result)
                {
                    try
                    {
                        if (File.Exists(updateFileLocalPath))
                            File.Delete(updateFileLocalPath);
                    }
                    catch { }
                }
                if (responseStream != null)
                {
                    Thread.Sleep(500);
                    responseStream.Flush();
                    try
                    {
                        responseStream.Close();
                        responseStream.Dispose();
                    }
                    catch { }
                    responseStream = null;
                }
                if (response != null)
                {
                    try
                    {
                        response.Close();
                        response.Dispose();
                    }
                    catch { }
                    response = null;
                }
            }

            return result;
        }


        /// <summary>
        /// Empties updateUnzipPath, then extracts each file entry of the package into it, using
        /// updateFilePassword for encrypted entries. Returns false after reporting the cancelled or
        /// error status. With deleteTemp the package is removed whether or not extraction
        /// succeeded.
        /// </summary>
        public bool UnzipUpdateFile(string updateUnzipPath, bool deleteTemp)
        {
            try
            {
                // Unzip
                if (Directory.Exists(updateUnzipPath))
                {
                    DirectoryInfo hdDirectoryInWhichToSearch = new DirectoryInfo(updateUnzipPath);

                    FileInfo[] filesInDir = hdDirectoryInWhichToSearch.GetFiles();
                    foreach (FileInfo foundFile in filesInDir)
                    {
                        foundFile.Delete();
                    }

                    DirectoryInfo[] foldersInDir = hdDirectoryInWhichToSearch.GetDirectories();
                    foreach (DirectoryInfo foundDir in foldersInDir)
                    {
                        foundDir.Delete(true);
                    }
                }

                UpdatePhase phase = UpdatePhase.unzipping;

                FireUpdateChangeEvent(phase, 0, "FW Unzipping...");
                using (ZipFile zFile = new ZipFile(updateFileLocalPath))
                {
                    unzipNumFiles = zFile.Count;
                    unzipCurrentFileCounter = 0;

                    zFile.Password = updateFilePassword;

                    foreach (ZipEntry entry in zFile)
                    {
                        if (cancel)
                        {
                            break;
                        }

                        // The counter also rises for directory entries, so the "file n/m" message
                        // counts entries the same way as unzipNumFiles.
                        unzipCurrentFileCounter++;

                        if (!entry.IsFile)
                        {
                            // Skip directories
                            continue;
                        }

                        string input_file_name = entry.Name;
                        // Throws if the entry name would resolve outside the target folder, for
                        // example one starting with ../. The throw ends all extraction through the
                        // catch below.
                        string output_name = GetEntryOutputPath(updateUnzipPath, input_file_name);

                        string directoryName = Path.GetDirectoryName(output_name);
                        if (directoryName.Length > 0)
                        {
                            Directory.CreateDirectory(directoryName);
                        }

                        byte[] buffer = new byte[4096];

                        // Use a using statement to ensure the output file stream is properly closed
                        using (Stream zipStream = zFile.GetInputStream(entry))
                        {
                            using (Stream fileStream = File.Create(output_name))
                            {
                                // Copies the entry in 4 KB chunks and calls ProgressUnzip at
                                // one-second intervals, passing this entry's name and size as the
                                // target.
                                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(zipStream, fileStream, buffer, ProgressUnzip, TimeSpan.FromSeconds(1), this, input_file_name, entry.Size);
                            }
                        }
                    }

                    // Checked inside the using block, so the archive is closed on return; finally
                    // still deletes the package when deleteTemp is set.
                    if (cancel)
                    {
                        FireUpdateChangeEvent(UpdatePhase.cancelled, 0, "0", "Update cancelled");
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                FireUpdateChangeEvent(UpdatePhase.error, 0, "0", "Error unzipping file. " + ex.Message);
                return false;
            }
            finally
            {
                if (deleteTemp)
                {
                    if (File.Exists(updateFileLocalPath))
                        File.Delete(updateFileLocalPath);
                }
            }
            return true;
        }

        /// <summary>
        /// Extracts, then deletes the package whatever the outcome.
        /// </summary>
        public bool UnzipUpdateFile(string updateUnzipPath)
        {
            return UnzipUpdateFile(updateUnzipPath, true);
        }

        /// <summary>
        /// Builds an absolute path for an entry and rejects it unless it lies under baseFolder. The
        /// trailing separator matters: without it, a base folder named up would also accept a
        /// sibling named update by prefix. An empty base means the current folder.
        /// </summary>
        private static string GetEntryOutputPath(string baseFolder, string entryName)
        {
            string baseFullPath = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            if (!baseFullPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseFullPath += Path.DirectorySeparatorChar;

            string outputFullPath = Path.GetFullPath(Path.Combine(baseFullPath, entryName));
            if (!outputFullPath.StartsWith(baseFullPath, StringComparison.Ordinal))
                throw new IOException("Archive entry is outside the target folder: " + entryName);

            return outputFullPath;
        }

        /// <summary>
        /// Empty counts as older than any value. When the part counts differ, the version with more
        /// parts counts as newer whatever the values. Non-numeric parts count as 0. Example: 1.2.10
        /// against 1.2.9 compares 1, 2 and then 10 &gt; 9, so it returns -1.
        /// </summary>
        public int VersionCompare(string version1, string version2)
        {
            //output = 0  -> version1 = version 2
            //output = 1  -> version1 < version2
            //output = -1 -> version1 > version2

            if (string.IsNullOrEmpty(version1))
            {
                if (string.IsNullOrEmpty(version2))
                    return 0;
                else
                    return 1;
            }

            if (string.IsNullOrEmpty(version2))
                return -1;

            // Identical strings return at once. Otherwise the parts are compared as numbers,
            // because plain string order would put 1.10 before 1.9.
            if (version1.CompareTo(version2) == 0)
                return 0;

            var ver1 = version1.Split('.');
            var ver2 = version2.Split('.');
            if (ver1.Length != ver2.Length)
            {
                if (ver1.Length > ver2.Length) return -1;
                else return 1;
            }

            var ver1Int = new List<int>();
            var ver2Int = new List<int>();
            foreach (string strVer in ver1)
            {
                try
                {
                    ver1Int.Add(int.Parse(strVer));
                }
                catch
                {
                    ver1Int.Add(0);
                }
            }
            foreach (string strVer in ver2)
            {
                try
                {
                    ver2Int.Add(int.Parse(strVer));
                }
                catch
                {
                    ver2Int.Add(0);
                }
            }

            for (var i = 0; i < ver1Int.Count; i++)
            {
                if (ver1Int[i] < ver2Int[i])
                    return 1;
                if (ver1Int[i] > ver2Int[i])
                    return -1;
            }

            return 0;
        }

        /// <summary>
        /// Runs the download, then extraction, on a thread-pool task and returns immediately.
        /// Results arrive only through UpdatePhaseProgressChange, ending with ready_to_install on
        /// success. A failing step stops the chain after it has reported its own status.
        /// </summary>
        public void StartDownloadAndUnzipAsync(UpdateReleaseType releaseType)
        {
            Action act = () =>
            {
                // Asks a running download or unzip to stop, waiting up to five seconds for it to
                // report another phase.
                WaitForIdle();

                if (!DownloadUpdateFile(UpdateDestinationPath, releaseType)) return;

                if (!UnzipUpdateFile(UpdateTempPath)) return;

                FireUpdateChangeEvent(UpdatePhase.ready_to_install, 100, Convert.ToString(100), "Upgrade ready to install");
            };
            Task.Run(act);
        }

        /// <summary>
        /// Same chain as the download path, but the package is copied from updateSourceRootPath and
        /// overwrites any file already at the destination.
        /// </summary>
        public void StartCopyAndUnzipAsync(string updateSourceRootPath)
        {
            Action act = () =>
            {
                WaitForIdle();

                string fileToCopy = Path.Combine(updateSourceRootPath, updateFileName);
                // No download runs here, so this sets the path UnzipUpdateFile reads the package
                // from.
                updateFileLocalPath = Path.Combine(UpdateDestinationPath, updateFileName);

                cancel = false;

                // A missing package ends the task without any status event.
                if (!LocalUpdateFileCheck(updateSourceRootPath)) return;

                FireUpdateChangeEvent(UpdatePhase.reading_usb, 0, string.Empty, "Reading USB...");

                try
                {
                    File.Copy(fileToCopy, updateFileLocalPath, true);
                }
                catch (Exception e)
                {
                    FireUpdateChangeEvent(UpdatePhase.error, 0, Convert.ToString(0), "Error in file copy source=" + fileToCopy + " dest=" + updateFileLocalPath + " " + e.Message);
                    return;
                }

                if (!UnzipUpdateFile(UpdateTempPath)) return;

                FireUpdateChangeEvent(UpdatePhase.ready_to_install, 100, "Upgrade ready to install");
            };
            Task.Run(act);
        }

        public bool LocalUpdateFileCheck(string updateSourceRootPath)
        {
            return File.Exists(Path.Combine(updateSourceRootPath, updateFileName));
        }

        /// <summary>
        /// Returns at once unless the last status is downloading or unzipping. Otherwise it sets
        /// cancel and polls every 100 ms until the phase changes or 5 seconds pass, then returns
        /// either way. A running loop only notices cancel at its next block or entry.
        /// </summary>
        private void WaitForIdle()
        {
            if (currentStatus == null) return;

            if (currentStatus.Phase != UpdatePhase.downloading && currentStatus.Phase != UpdatePhase.unzipping) return;

            cancel = true;

            Stopwatch sw = Stopwatch.StartNew();

            while (true)
            {
                if (sw.ElapsedMilliseconds > 5000) return;

                if (currentStatus.Phase != UpdatePhase.downloading && currentStatus.Phase != UpdatePhase.unzipping) return;

                Task.Delay(100).Wait();
            }
        }

        /// <summary>
        /// Marks the extracted script executable with chmod, waits half a second because chmod is
        /// not awaited, then launches the script from UpdateTempPath. Neither process is awaited,
        /// so the installing status means only that the script was started. A failure to start
        /// either process reports an error, but the later steps still run.
        /// </summary>
        public void InstallUpdate()
        {
            string fe = Path.Combine(UpdateTempPath, FirmwareSHFilename);

            // Setting firmware installer script execution rights

            try
            {
                Process.Start(new ProcessStartInfo
                {
                    UseShellExecute = true,
                    CreateNoWindow = true,
                    FileName = "chmod",
                    Arguments = "+x \"" + fe + "\""
                });
            }
            catch (Exception ex)
            {
                FireUpdateChangeEvent(UpdatePhase.error, 0, "Error applying execution flag to updater script " + fe + ": " + ex.Message);
            }

            Task.Delay(500).Wait();

            // Run firmware installer script, by its full path: under Mono a relative name is looked for in the
            // program's current folder, not in WorkingDirectory

            try
            {
                Process.Start(new ProcessStartInfo
                {
                    WorkingDirectory = UpdateTempPath,
                    UseShellExecute = true,
                    CreateNoWindow = true,
                    FileName = fe
                });
            }
            catch (Exception ex)
            {
                FireUpdateChangeEvent(UpdatePhase.error, 0, "Error running updater script " + fe + ": " + ex.Message);
            }

            FireUpdateChangeEvent(UpdatePhase.installing, 0, "Installing upgrade");
        }

        /// <summary>
        /// Reads the local version JSON at VersionFileName and returns its version_number and
        /// version_type. A missing file returns a default UpdateVersionInfo. Read or parse errors,
        /// including a missing property, are rethrown as a plain Exception carrying the inner
        /// message. An exact "beta" or "nightly" selects that channel, and anything else selects
        /// release.
        /// </summary>
        public UpdateVersionInfo ParseReleaseVersionFile()
        {
            // default value
            UpdateVersionInfo updateVersionInfo = new UpdateVersionInfo();
            string pathFile = VersionFileName;
            if (!File.Exists(pathFile)) return updateVersionInfo;

            string jsonObject = string.Empty;

            try
            {
                using (StreamReader streamReader = new StreamReader(pathFile))
                {
                    jsonObject = streamReader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error reading version file: " + ex.Message);
            }

            try
            {
                using var jsonVersionSchema = System.Text.Json.JsonDocument.Parse(jsonObject);
                var root = jsonVersionSchema.RootElement;
                updateVersionInfo.Version = root.GetProperty("version_number").ToString();
                if (root.GetProperty("version_type").ToString().Equals("beta")) updateVersionInfo.ReleaseType = UpdateReleaseType.beta;
                else if (root.GetProperty("version_type").ToString().Equals("nightly")) updateVersionInfo.ReleaseType = UpdateReleaseType.nightly;
                else updateVersionInfo.ReleaseType = UpdateReleaseType.release;
            }
            catch (Exception ex)
            {
                throw new Exception("Error deserializing version file: " + ex.Message);
            }
            return updateVersionInfo;
        }

        /// <summary>
        /// Read-only views of the settings that derived classes fill in.
        /// </summary>
        public string FtpAddress => ftpAddress;
        public string QaLocalAddress => qaLocalAddress;
        public string FtpVersionFileName => ftpVersionFileName;
        public string FtpUsername => ftpUsername;
        public string FtpPassword => ftpPassword;
        public string UpdateDestinationPath => updateDestinationPath;
        public string UpdateFilename => updateFileName;
        public string FirmwareSHFilename => firmwareSHFilename;
        public string UpdateTempPath => updateTempPath;
        public string VersionFileName => versionFileName;
        public string UpdateFilePassword => updateFilePassword;
        public string DeviceUsername => deviceUsername;
        public string DevicePassword => devicePassword;

        /// <summary>
        /// The percentage is bytes processed against the entry size; for example, 3000 of 12000
        /// gives 25. The message uses the library's PercentComplete when the size is 0.
        /// </summary>
        private void ProgressUnzip(object sender, ICSharpCode.SharpZipLib.Core.ProgressEventArgs e)
        {
            if (e == null) return;

            FireUpdateChangeEvent(UpdatePhase.unzipping, (int)(e.Processed * 100d / e.Target), string.Format("FW Unzipping -  file {0}/{1} {2}%", unzipCurrentFileCounter, unzipNumFiles, e.Target != 0 ? (int)(e.Processed * 100d / e.Target) : e.PercentComplete));
        }

        private void FireUpdateChangeEvent(UpdatePhase phase, int percentage, string progressMessage)
        {
            FireUpdateChangeEvent(phase, percentage, progressMessage, string.Empty);
        }

        /// <summary>
        /// Each report replaces currentStatus before listeners run, so WaitForIdle sees the new
        /// phase even with no subscriber. Handlers run synchronously on the reporting thread, which
        /// is a thread-pool thread for the async methods.
        /// </summary>
        private void FireUpdateChangeEvent(UpdatePhase phase, int percentage, string progressMessage, string message)
        {
            currentStatus = new UpdateStatus(phase, percentage, progressMessage, message);

            if (UpdatePhaseProgressChange != null)
                UpdatePhaseProgressChange(currentStatus);
        }

        /// <summary>
        /// Confirms the channel's package exists with a non-zero size, then downloads that
        /// channel's version file and parses it. Returns null after an error status on any failure,
        /// and null after a cancelled status if cancel was set during the check.
        /// </summary>
        private UpdateVersionInfo CheckUpdateVersion(UpdateReleaseType releaseType)
        {
            cancel = false;

            // default value
            UpdateVersionInfo updateVersionInfo = null;

            UpdatePhase phase = UpdatePhase.idle;

            try
            {
                // File size check
                NetworkCredential networkCredential = new NetworkCredential(ftpUsername, ftpPassword);

                long remote_file_size = 0;

                // Beta takes both the package and the version file from the QA address; release
                // takes both from the FTP address.
                string address = releaseType == UpdateReleaseType.beta ? qaLocalAddress : ftpAddress;
                WebRequest request = WebRequest.Create(address + (releaseType == UpdateReleaseType.beta ? updateFileNameBeta : updateFileName));

                if (address.StartsWith("ftp:"))
                    request.Credentials = networkCredential;

                request.Method = "SIZE";

                using (WebResponse response = request.GetResponse())
                {
                    remote_file_size = response.ContentLength;
                }

                if (remote_file_size <= 0)
                {
                    FireUpdateChangeEvent(UpdatePhase.error, 0, "0", "Remote update file size is 0");
                    return updateVersionInfo;
                }

                // Version check
                string uri = string.Empty;

                uri = releaseType == UpdateReleaseType.beta ? ftpVersionFileNameBeta : ftpVersionFileName;

                FtpWebRequest clsRequest = WebRequest.Create(address + uri) as FtpWebRequest;
                clsRequest.UsePassive = true;
                clsRequest.Credentials = networkCredential;
                clsRequest.Method = "RETR";

                phase = UpdatePhase.checking;
                FireUpdateChangeEvent(phase, 0, "0");

                StringBuilder version = new StringBuilder();
                using (WebResponse response = clsRequest.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            version.Append(reader.ReadToEnd());
                        }
                    }
                }
                FireUpdateChangeEvent(phase, 100, "100", string.Empty);

                if (version.Length > 0)
                {
                    // The version text must split on '>' into exactly three non-empty parts: build
                    // type, CPU, and a timestamp that is 13 characters once trimmed.
                    string[] tokens = version.ToString().Split(new char[] { '>' }, StringSplitOptions.RemoveEmptyEntries);

                    if (tokens != null && tokens.Length == 3 && tokens[2].Trim().Length == 13)
                    {
                        string updateVersionBuildType = tokens[0].Trim();
                        string updateVersionCpu = tokens[1].Trim();
                        // Timestamp layout: characters 0–3 are the year, 4–5 the month, 6–7 the
                        // day, 9–10 the hour and 11–12 the minute, with index 8 skipped.
                        // Non-digits or out-of-range values throw, and the catch reports a check
                        // error.
                        string dateSection = tokens[2].Trim();

                        // 20130605-1728
                        DateTime dateTime = new DateTime(Convert.ToInt32(dateSection.Substring(0, 4)), Convert.ToInt32(dateSection.Substring(4, 2)), Convert.ToInt32(dateSection.Substring(6, 2)), Convert.ToInt32(dateSection.Substring(9, 2)), Convert.ToInt32(dateSection.Substring(11, 2)), 0);

                        // A cancel during the check discards the parsed result, so the method
                        // returns null after the cancelled status.
                        if (!cancel)
                        {
                            updateVersionInfo = new UpdateVersionInfo(updateVersionBuildType, updateVersionCpu, remote_file_size, dateTime, releaseType);
                        }
                        else if (cancel)
                        {
                            FireUpdateChangeEvent(UpdatePhase.cancelled, 0, "0", "Check cancelled");
                        }
                    }
                    else
                    {
                        FireUpdateChangeEvent(UpdatePhase.error, 0, "0", "Remote file version is not well formatted");
                        return updateVersionInfo;
                    }
                }
                else
                {
                    FireUpdateChangeEvent(UpdatePhase.error, 0, "0", "Remote file version is null or empty");
                    return updateVersionInfo;
                }
            }
            catch (Exception)
            {
                FireUpdateChangeEvent(UpdatePhase.error, 0, "0", "Check error");
                updateVersionInfo = null;
            }
            finally
            {

            }

            return updateVersionInfo;
        }
    }
}
