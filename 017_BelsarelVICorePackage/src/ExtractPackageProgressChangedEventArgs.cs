/*
 * Progress of one package extraction, as a count of extracted files out of a total, fixed at
 * construction.
 */
namespace Belsarel.VI.Core.Package
{
    public class ExtractPackageProgressChangedEventArgs : EventArgs
    {
        public string PackageName { get; private set; }
        public int ExtractedFileCount { get; private set; }
        public int TotalFileCount { get; private set; }

        public ExtractPackageProgressChangedEventArgs(string packageName, int extractedFileCount, int totalFileCount)
        {
            // Only the name is checked; both counts are stored as given.
            PackageName = packageName ?? throw new ArgumentNullException(nameof(packageName));
            ExtractedFileCount = extractedFileCount;
            TotalFileCount = totalFileCount;
        }
    }
}
