namespace Belsarel.VI.Core.Package
{
    /// <summary>
    /// Provides event data for the <see cref="AppPackageInstaller.ExtractPackageCompleted"/> event.
    /// </summary>
    public class ExtractPackageCompletedEventArgs : EventArgs
    {
        private readonly IAppPackage _package;
        private readonly string _extractedDir;

        /// <summary>
        /// A <see cref="IAppPackage"/> object that was completely extracted to the specified directory.
        /// </summary>
        public IAppPackage Package => _package;

        /// <summary>
        /// Path to the directory that the application package has extracted to.
        /// </summary>
        public string ExtractedPath => _extractedDir;

        /// <summary>
        /// Both arguments are required; a null package or path throws, so handlers can rely on
        /// non-null values.
        /// </summary>
        public ExtractPackageCompletedEventArgs(IAppPackage appPackage, string extractedPath)
        {
            _package = appPackage ?? throw new ArgumentNullException(nameof(appPackage));
            _extractedDir = extractedPath ?? throw new ArgumentNullException(nameof(extractedPath));
        }
    }
}
