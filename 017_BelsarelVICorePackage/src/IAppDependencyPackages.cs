/*
 * Declares the contract for an application's dependency package set: its repository, local package
 * directory and package list, the previous list kept by an apply, download, extract and cleanup
 * events, and version checks and installation queries on single packages.
 */
namespace Belsarel.VI.Core.Package
{
    public interface IAppDependencyPackages
    {
        string AppName { get; set; }
        IEnumerable<IAppPackage> BeforeAppliedPackages { get; }
        string PackageDirPath { get; set; }
        IEnumerable<IAppPackage> Packages { get; }
        string Repository { get; set; }

        event EventHandler? CleanupPackagesCompleted;
        event EventHandler? CleanupPackagesStarted;
        event EventHandler<PackageInstallationEventArgs>? DownloadPackageCompleted;
        event EventHandler<DownloadPackageProgressChangedEventArgs>? DownloadPackageProgressChanged;
        event EventHandler<PackageInstallationEventArgs>? DownloadPackageStarted;
        event EventHandler<ExtractPackageCompletedEventArgs>? ExtractPackageCompleted;
        event EventHandler<ExtractPackageProgressChangedEventArgs>? ExtractPackageProgressChanged;
        event EventHandler<PackageInstallationEventArgs>? ExtractPackageStarted;

        void ApplyPackages(IEnumerable<IAppPackage> applyPackages);
        /// <summary>
        /// When ignoreNotExistPackage is false, packages the set does not define are also returned.
        /// </summary>
        IEnumerable<IAppPackage> FindNewerAppPackage(IEnumerable<IAppPackage> packages, bool ignoreNotExistPackage);
        string GetInstalledVersion(IAppPackage appPackage);
        Task<IAppDependencyPackages> GetLatestDependencyPackagesAsync();
        /// <summary>
        /// Each pair joins a package of this set with its newer counterpart from the given set.
        /// </summary>
        IEnumerable<(IAppPackage Current, IAppPackage Update)> GetUpgradedPackages(IAppDependencyPackages appDependencyPackages);
        Task<bool> IsDowalodablePackageAsync(IAppPackage appPackage);
        Task<bool> IsDowalodedPackageAsync(IAppPackage appPackage);
        bool IsExistedBackupFiles(string backUpDir, IEnumerable<IAppPackage> appPackages, string fileExtension);
        bool IsInstalled(IAppPackage appPackage); 
    }
}
