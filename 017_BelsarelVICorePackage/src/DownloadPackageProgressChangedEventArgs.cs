/*
 * Progress of one package download, fixed when the event data is built, plus one flag that a
 * handler may set.
 */
namespace Belsarel.VI.Core.Package
{
    public class DownloadPackageProgressChangedEventArgs : EventArgs
    {
        public string PackageName { get; private set; }
        public long DownloadedSize { get; private set; }
        public long? TotalSize { get; private set; }
        public bool IsErrorOccurred { get; private set; }
        /// <summary>
        /// The only property writable after construction, so a handler's choice is seen by any code
        /// holding the same instance.
        /// </summary>
        public bool RetryOnError { get; set; }

        public DownloadPackageProgressChangedEventArgs(string packageName, long downloadedSize, long? totalSize, bool isErrorOccurred = false)
        {
            // Only the name is checked; a null total stays null, and sizes are stored as given.
            PackageName = packageName ?? throw new ArgumentNullException(nameof(packageName));
            DownloadedSize = downloadedSize;
            TotalSize = totalSize;
            IsErrorOccurred = isErrorOccurred;
        }
    }
}
