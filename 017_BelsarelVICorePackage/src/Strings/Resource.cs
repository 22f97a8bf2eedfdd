/*
 * Supplies fixed English messages for package handling: failures to delete folders or files in the
 * package directory, and log lines for the install sequence of download start, already-downloaded
 * skip, download completion, extraction start and completion.
 */
namespace Belsarel.VI.Core.Package.Strings
{
    /// <summary>
    /// パッケージ処理のメッセージ
    /// </summary>
    public static class Resource
    {
        public static string ExceptionMessage2 => "Failed to delete a folder in the package directory.";
        public static string ExceptionMessage3 => "Failed to delete a file in the package directory.";
        public static string InstallPackageLogMessage1 => "Install packages: ";
        public static string InstallPackageLogMessage2 => "download started.";
        public static string InstallPackageLogMessage3 => "Package already downloaded: ";
        public static string InstallPackageLogMessage4 => "Install packages: download completed.";
        public static string InstallPackageLogMessage5 => "Install packages: extraction started.";
        public static string InstallPackageLogMessage6 => "Install packages: completed";
    }
}
