/*
 * Serves images from files in a configured folder as if they came from a capture device.
 * StartCapturing validates the config, creates a timestamped archive directory when archiving, and
 * queues matching files sorted by path. Capture takes the next existing file from the queue under
 * a lock, loads it with OpenCV, then archives or deletes it as configured. When the queue is
 * empty, Capture rescans the folder and retries every millisecond until a file appears or the
 * configured Timeout runs out. The archive directory and its file count are shared by
 * StartCapturing, Capture and AddFileToArchive, and StopCapturing resets them.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Belsarel.VI.Core.Imaging.FileSystem
{
    public class FolderImagingDevice : ImagingDevice<FolderImagingDeviceConfig>
    {
        #region Private Fields

        /// <summary>
        /// Set by StartCapturing and cleared by StopCapturing; Capture returns null at once while
        /// it is false.
        /// </summary>
        private bool isStartedCapturing;
        /// <summary>
        /// Full paths waiting to be captured; null before the first scan and after StopCapturing,
        /// and replaced wholesale by each FindTargetFiles call.
        /// </summary>
        private Queue<string> targetFiles;
        /// <summary>
        /// Capture holds this lock through both picking a file and loading it, so two callers
        /// cannot take the same queue entry.
        /// </summary>
        private object captureLock = new object();
        private string archiveTargetDirectory = null;
        /// <summary>
        /// Number of files moved into archiveTargetDirectory; AddFileToArchive starts a new
        /// directory once this reaches ArchiveFilesPerDirectory.
        /// </summary>
        private int archiveFilesCountInCureentTargetDirectory = 0;
        /// <summary>
        /// Last dequeued file that existed on disk; StopCapturing does not clear it.
        /// </summary>
        private string currentTargetFile = null;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the full path of current target file.
        /// </summary>
        /// <value>The full path of current target file.</value>
        public string CurrentTargetFile
        {
            get
            {
                return currentTargetFile;
            }
        }

        /// <summary>
        /// Gets ths friendly name of the device.
        /// </summary>
        /// <value>The friendly name of the device.</value>
        public override string FriendlyName
        {
            get
            {
                return this.Name;
            }
        }

        /// <summary>
        /// Gets current target file name without extension.
        /// </summary>
        /// <value>The current target file name without extension.</value>
        public string CurrentTargetFileName
        {
            get
            {
                // Example: with SourcePath "/in" and current file "/in/sub/a.png", this gives
                // "sub/a.png", the next step cuts at the last '.' to "sub/a", and the final step
                // gives "sub\a".
                string result = currentTargetFile?.Replace(InnerConfig.SourcePath + Path.DirectorySeparatorChar, "");

                var indexOf = result?.LastIndexOf('.');
                // HasValue is false only when there is no current file, so the property then
                // returns null.
                var result2 = indexOf.HasValue ? result.Remove(indexOf.Value, result.Length - indexOf.Value) : null;
                // Separators become backslashes whatever the platform's separator is.
                return result2?.Replace(Path.DirectorySeparatorChar, '\\');
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Belsarel.VI.Core.Imaging.FileSystem.FolderImagingDevice"/> class.
        /// </summary>
        /// <param name="config"></param>
        public FolderImagingDevice(FolderImagingDeviceConfig config) : base(config)
        {
            this.Name = config.Name;
        }
        #endregion

        /// <summary>
        /// Updates the configuration.
        /// </summary>
        /// <param name="config">Config.</param>
        public override void UpdateConfig(IImagingDeviceConfig config)
        {
            base.UpdateConfig(config);
            this.Name = config.Name;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is started capturing.
        /// </summary>
        /// <value><c>true</c> if this instance is started capturing; otherwise, <c>false</c>.</value>
        public override bool IsStartedCapturing => isStartedCapturing;

        /// <summary>
        /// Starts the capturing.
        /// </summary>
        public override void StartCapturing()
        {
            // Validate makes SourcePath absolute; FindTargetFiles and AddFileToArchive depend on
            // file paths beginning with this exact string.
            InnerConfig.Validate();

            if (InnerConfig.ActionAfterCapture == ActionAfterCapture.Archive)
            {
                // One archive directory per capture session, until AddFileToArchive rolls over to
                // a new one.
                CreateNewArchiveDirectory();
            }

            // The result is ignored, so an empty or missing folder does not stop capturing from
            // starting; Capture rescans later.
            FindTargetFiles();

            isStartedCapturing = true;
        }

        /// <summary>
        /// Stops the capturing.
        /// </summary>
        public override void StopCapturing()
        {
            isStartedCapturing = false;
            // Dropping the queue forces a fresh scan on the next start.
            targetFiles = null;
            archiveTargetDirectory = null;
            archiveFilesCountInCureentTargetDirectory = 0;
        }

        /// <summary>
        /// Captures an image from the next target file.
        /// </summary>
        /// <returns>The captured image, or null if no image could be captured.</returns>
        public override IImage Capture()
        {
            if (!isStartedCapturing)
            {
                LogManager.Logger.Error("not start capturing");
                return null;
            }

            lock (captureLock)
            {
                string targetFile = null;
                IImage result = null;

                // Start time for the wait-for-a-file timeout.
                var stopwatch = DateTime.Now;
                while (targetFile == null)
                {
                    // The folder is rescanned only when the queue is null or used up.
                    if (targetFiles?.Any() != true)
                    {
                        if (!FindTargetFiles())
                        {
                            System.Threading.Thread.Sleep(1);

                            // A Timeout of zero or less means Capture waits for a file
                            // indefinitely; with the config default of 500 it gives up after about
                            // half a second.
                            if (InnerConfig.Timeout > 0)
                            {
                                if ((DateTime.Now - stopwatch).TotalMilliseconds > InnerConfig.Timeout)
                                {
                                    LogManager.Logger.Error("file could not find." + InnerConfig.SourcePath);
                                    return null;
                                }
                            }
                            continue;
                        }
                    }

                    // A file removed after the scan is skipped with a warning, and the loop takes
                    // the next one.
                    targetFile = targetFiles.Dequeue();
                    if (!File.Exists(targetFile))
                    {
                        LogManager.Logger.Warning("file not exists : " + targetFile);
                        targetFile = null;
                        continue;
                    }
                    this.currentTargetFile = targetFile;
                }

                try
                {
                    // Timer is restarted so loading gets its own Timeout, separate from the wait
                    // for a file.
                    stopwatch = DateTime.Now;
                    while (result == null)
                    {
                        try
                        {
                            // Opening with FileShare.Read fails while another process still has
                            // the file open for writing, which sends a half-written file into the
                            // retry path below.
                            using (var fs = new FileStream(targetFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                            {
                                result = new OpenCvImage(targetFile);
                                if (result != null)
                                {
                                    // A zero-sized image is treated as a failed load and retried,
                                    // not returned.
                                    if (result.Width == 0 || result.Height == 0)
                                    {
                                        result.Dispose();
                                        result = null;
                                        LogManager.Logger.Warning("image size is 0 : " + targetFile);
                                        throw new ApplicationException("image size is 0");
                                    }
                                }
                            }

                            // The move or delete runs after the stream is closed, so the file is
                            // no longer held open here.
                            try
                            {
                                if (InnerConfig.ActionAfterCapture == ActionAfterCapture.Archive)
                                {
                                    AddFileToArchive(targetFile);
                                }
                                else if (InnerConfig.ActionAfterCapture == ActionAfterCapture.Delete)
                                {
                                    File.Delete(targetFile);
                                }
                            }
                            catch (Exception ex)
                            {
                                string kind = "archive";

                                LogManager.Logger.Error(kind + " " + targetFile, ex);
                                // The image is dropped and the exception rethrown, so the outer
                                // catch retries the whole load-and-move sequence.
                                result?.Dispose();
                                result = null;
                                throw;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any load or move failure is retried every millisecond; with Timeout
                            // zero or less it retries indefinitely.
                            if (InnerConfig.Timeout > 0)
                            {
                                if ((DateTime.Now - stopwatch).TotalMilliseconds > InnerConfig.Timeout)
                                {
                                    LogManager.Logger.Error("could not get image from file : " + targetFile, ex);
                                    return null;
                                }
                            }
                            System.Threading.Thread.Sleep(1);
                            continue;
                        }
                    }

                    return result;
                }
                catch (Exception ex)
                {
                    // Reached only by exceptions raised outside the retry loop's own handler.
                    LogManager.Logger.Error("capture failed", ex);
                    result?.Dispose();
                    return null;
                }
            }
        }

        /// <summary>
        /// Creates the new archive directory.
        /// </summary>
        private void CreateNewArchiveDirectory()
        {
            if (string.IsNullOrEmpty(InnerConfig.SourcePath))
            {
                LogManager.Logger.Warning("SourcePath is empty");
                return;
            }
            // With no ArchivePath, archives go under an "Archive" folder inside the source folder.
            string archivePath = string.IsNullOrEmpty(InnerConfig.ArchivePath) ?
                Path.Combine(InnerConfig.SourcePath, "Archive") : InnerConfig.ArchivePath;

            // The directory name is the prefix plus the current time down to fractions of a
            // second; "FFF" omits trailing zeros.
            archivePath = Path.Combine(archivePath, InnerConfig.ArchiveDirectoryNamePrefix
                + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss-FFF"));

            // Two calls within the same timestamp reuse the existing directory.
            if (Directory.Exists(archivePath))
            {
                LogManager.Logger.Warning("Archive Directory exists : " + archivePath);
            }
            else
            {
                Directory.CreateDirectory(archivePath);
            }
            archiveTargetDirectory = archivePath;
            archiveFilesCountInCureentTargetDirectory = 0;
        }

        /// <summary>
        /// Finds the target files.
        /// </summary>
        /// <returns><c>true</c>, if target files was found, <c>false</c> otherwise.</returns>
        public bool FindTargetFiles()
        {
            if (string.IsNullOrEmpty(InnerConfig.SourcePath))
            {
                return false;
            }

            if (!Directory.Exists(InnerConfig.SourcePath))
            {
                return false;
            }

            // Paths come back rooted at SourcePath, which is absolute after Validate.
            var files = Directory.GetFiles(InnerConfig.SourcePath, InnerConfig.SearchPattern,
                InnerConfig.Recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);

            var archivePath = string.IsNullOrEmpty(InnerConfig.ArchivePath) ?
                Path.Combine(InnerConfig.SourcePath, "Archive") : InnerConfig.ArchivePath;

            // Made absolute so the Contains test below matches the full file paths; this keeps
            // already-archived files out of the queue when the archive sits inside a recursively
            // scanned source folder.
            archivePath = Path.GetFullPath(archivePath);

            // Keeps files that pass Image.IsSupportedFileType and lie outside the archive path,
            // ordered by path.
            targetFiles = new Queue<string>(files.Where(a => Image.IsSupportedFileType(a)
                && !a.Contains(archivePath)).OrderBy(a => a));

            return targetFiles?.Any() == true;
        }

        /// <summary>
        /// Adds the file to archive.
        /// </summary>
        /// <param name="file">File.</param>

        private void AddFileToArchive(string file)
        {
            // Creates a directory if there is none yet.
            if (string.IsNullOrEmpty(archiveTargetDirectory))
            {
                CreateNewArchiveDirectory();
            }

            // Example: with ArchiveFilesPerDirectory 1000, the 1001st file goes to a new
            // timestamped directory; zero or less disables rollover.
            if (InnerConfig.ArchiveFilesPerDirectory > 0 && archiveFilesCountInCureentTargetDirectory >= InnerConfig.ArchiveFilesPerDirectory)
            {
                CreateNewArchiveDirectory();
            }
            // Example: "/in/sub/a.png" with SourcePath "/in" becomes "/sub/a.png", and the regex
            // strips the leading separator to "sub/a.png", so subfolders are kept under the
            // archive directory.
            var fromFilename = file.Replace(InnerConfig.SourcePath, "");

            fromFilename = Regex.Replace(fromFilename, "^" + Regex.Escape(
                    Path.DirectorySeparatorChar.ToString()), "");

            var toFilename = Path.Combine(archiveTargetDirectory, fromFilename);

            // Creates any subfolders the relative path needs.
            new FileInfo(toFilename).Directory.Create();

            var isFileExists = false;
            // An existing destination is deleted first, because File.Move with two arguments
            // throws when the target exists.
            if (File.Exists(toFilename))
            {
                File.Delete(toFilename);
                isFileExists = true;
            }

            File.Move(file, toFilename);

            // Replacing a file leaves the directory's file count unchanged, so only new files are
            // counted.
            if (InnerConfig.ArchiveFilesPerDirectory > 0 && !isFileExists)
            {
                archiveFilesCountInCureentTargetDirectory++;
            }
        }
    }
}
