/*
 * Names the package an install step concerns, for example when MsixAppPackageInstaller starts
 * extracting; a null package throws.
 */
namespace Belsarel.VI.Core.Package
{
    public class PackageInstallationEventArgs : EventArgs
    {
        private readonly IAppPackage _package;

        public IAppPackage Package => _package;

        public PackageInstallationEventArgs(IAppPackage appPackage)
        {
            _package = appPackage ?? throw new ArgumentNullException(nameof(appPackage));
        }
    }
}
