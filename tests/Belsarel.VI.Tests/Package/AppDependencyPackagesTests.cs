/*
 * These tests cover AppDependencyPackages: reading the latest package list from a repository
 * folder, comparing installed and latest lists to plan upgrades, installing zip and msix packages
 * with progress events, applying a newer list, cleaning the package folder, and archiving and
 * restoring packages. Each test instance gets its own temporary root, holding a repository folder
 * and a local package folder, and Dispose deletes it. ListAsync writes App.mapack.dep.json into a
 * folder and loads it with GetLatestDependencyPackagesAsync. Installed and latest lists are both
 * built that way, only from different folders.
 */
using System.IO.Compression;
using Belsarel.VI.Core.Package;

namespace Belsarel.VI.Tests.Package
{
    public class AppDependencyPackagesTests : IDisposable
    {
        /// <summary>
        /// The field initializer runs per test-class instance, so each test gets a fresh root.
        /// </summary>
        private readonly string _root = Directory.CreateTempSubdirectory("package").FullName;
        private string Repository => Path.Combine(_root, "repository");
        private string PackageDir => Path.Combine(_root, "packages");

        public void Dispose() => Directory.Delete(_root, true);

        /// <summary>
        /// The package file name is the package name plus ".mapack"; the install test's zip uses
        /// that name.
        /// </summary>
        private static AppPackage P(string name, string version) => new(name, version, name + ".mapack");

        /// <summary>Writes App.mapack.dep.json into the folder and reads it back as the latest list.</summary>
        private async Task<AppDependencyPackages> ListAsync(string folder, params AppPackage[] packages)
        {
            Directory.CreateDirectory(folder);
            // The file names the shared Repository and a foreign packageDirPath "elsewhere". The
            // first test expects the local PackageDir to be kept in spite of it.
            await File.WriteAllTextAsync(Path.Combine(folder, "App.mapack.dep.json"),
                $"{{\"appName\":\"App\",\"repository\":{System.Text.Json.JsonSerializer.Serialize(Repository)},\"packageDirPath\":\"elsewhere\",\"packages\":[{string.Join(",", packages.Select(p => p.ToJson()))}]}}");
            // Repository points at the folder holding the list file, so the list is read from
            // there.
            var list = new AppDependencyPackages { AppName = "App", Repository = folder, PackageDirPath = PackageDir };
            return (AppDependencyPackages)await list.GetLatestDependencyPackagesAsync();
        }

        private static void WriteZip(string dir, string fileName, params (string Name, string Text)[] entries)
        {
            Directory.CreateDirectory(dir);
            using var zip = ZipFile.Open(Path.Combine(dir, fileName), ZipArchiveMode.Create);
            foreach (var (name, text) in entries)
            {
                // Disposing the writer flushes the text into the entry before the next entry or
                // the archive is written.
                using var writer = new StreamWriter(zip.CreateEntry(name).Open());
                writer.Write(text);
            }
        }

        [Fact]
        public async Task LatestList_IsReadFromRepositoryFolder_KeepingLocalPackageDir()
        {
            var latest = await ListAsync(Repository, P("A", "1.1.0"));
            Assert.Equal((Repository, PackageDir), (latest.Repository, latest.PackageDirPath));
            // The package folder name is the name and version joined by "_".
            Assert.Equal("A_1.1.0", Assert.Single(latest.Packages).PackageDirName);
        }

        [Fact]
        public async Task UpgradePlan_TakesNewerAndMissingPackages()
        {
            var installed = await ListAsync(Path.Combine(_root, "installed"), P("A", "1.9.5"), P("B", "2.0.0"), P("C", "1.0.0"));
            // The comparison is by version number, not by text: 1.10.0 is newer than 1.9.5, though
            // it sorts lower as a string. B is equal, C is only installed and D is only latest.
            var latest = await ListAsync(Repository, P("A", "1.10.0"), P("B", "2.0.0"), P("D", "1.0.0"));
            var upgrade = Assert.Single(installed.GetUpgradedPackages(latest));
            Assert.Equal(("1.9.5", "1.10.0"), (upgrade.Current.Version, upgrade.Update.Version));
            // With true only upgrades of installed packages are returned (A); with false packages
            // missing locally are added as well (D).
            Assert.Equal(new[] { "A" }, installed.FindNewerAppPackage(latest.Packages, true).Select(p => p.Name));
            Assert.Equal(new[] { "A", "D" }, installed.FindNewerAppPackage(latest.Packages, false).Select(p => p.Name));
            Assert.False(installed.ComparePackages(latest));
            // An existing B_2.0.0 folder with a file in it is expected to drop B from the required
            // installs, leaving A and D.
            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(PackageDir, "B_2.0.0")).FullName, "b.txt"), "");
            Assert.Equal(new[] { "A", "D" }, latest.GetRequiredInstallationPackages().Select(p => p.Name));
        }

        [Fact]
        public async Task Install_DownloadsAndExtractsPackages_WithProgress()
        {
            WriteZip(Repository, "A.mapack", ("a.txt", "alpha"), ("sub/b.txt", "beta"));
            var latest = await ListAsync(Repository, P("A", "1.1.0"));
            var downloaded = new List<long>();
            var extracted = new List<int>();
            string extractedPath = null;
            latest.DownloadPackageProgressChanged += (_, e) => downloaded.Add(e.DownloadedSize);
            latest.ExtractPackageProgressChanged += (_, e) => extracted.Add(e.ExtractedFileCount);
            latest.ExtractPackageCompleted += (_, e) => extractedPath = e.ExtractedPath;
            await latest.InstallPackagesAsync(latest.Packages, CancellationToken.None);
            // The last progress report is the full size of the archive.
            Assert.Equal(new FileInfo(Path.Combine(Repository, "A.mapack")).Length, downloaded.Last());
            // The archive holds two entries, so the extracted-file count reports 1, then 2.
            Assert.Equal(new[] { 1, 2 }, extracted);
            Assert.Equal("beta", File.ReadAllText(Path.Combine(extractedPath, "sub", "b.txt")));
            // The downloaded archive does not stay in the package folder after extraction.
            Assert.False(File.Exists(Path.Combine(PackageDir, "A.mapack")));
            Assert.Equal("1.1.0", latest.GetInstalledVersion(latest.Packages.Single()));
        }

        [Fact]
        public async Task Install_RefusesPathLeavingPackageDir()
        {
            // "../A.mapack" points outside the package folder.
            var list = await ListAsync(Repository, new AppPackage("A", "1.0.0", "../A.mapack"));
            await Assert.ThrowsAsync<InvalidDataException>(() => list.InstallPackagesAsync(list.Packages, CancellationToken.None));
            // The package folder is not even created, so the path is refused before anything is
            // written.
            Assert.False(Directory.Exists(PackageDir));
        }

        [Fact]
        public async Task InstallMsix_IsFoundInstalled()
        {
            // A unique identity name keeps each run from colliding with an earlier install.
            var name = "BelsarelTest" + Guid.NewGuid().ToString("N");
            // The msix is a zip whose manifest gives the identity name and version that
            // IsInstalled is expected to match.
            WriteZip(Repository, "M.msix", ("AppxManifest.xml", $"<Package xmlns=\"http://schemas.microsoft.com/appx/manifest/foundation/windows10\"><Identity Name=\"{name}\" Version=\"1.2.0.0\" /></Package>"));
            var latest = await ListAsync(Repository, new AppPackage(name, "1.2.0.0", "M.msix", true));
            Assert.False(latest.IsInstalled(latest.Packages.Single()));
            try
            {
                await latest.InstallPackagesAsync(latest.Packages, CancellationToken.None);
                Assert.True(latest.IsInstalled(latest.Packages.Single()));
                Assert.False(File.Exists(Path.Combine(PackageDir, "M.msix")));
            }
            finally
            {
                // This removes any folder the install left under LocalApplicationData\WindowsApps
                // for this identity.
                var installedDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WindowsApps", name + "_1.2.0.0");
                if (Directory.Exists(installedDir))
                {
                    Directory.Delete(installedDir, true);
                }
            }
        }

        [Fact]
        public async Task Apply_TakesNewVersionsAndKeepsPreviousList()
        {
            var installed = await ListAsync(Path.Combine(_root, "installed"), P("A", "1.0.0"), P("B", "2.0.0"));
            var latest = await ListAsync(Repository, P("A", "1.1.0"));
            // ApplyPackages takes A at 1.1.0 and keeps B, which latest does not list.
            installed.ApplyPackages(latest.Packages);
            Assert.Equal(new[] { "1.1.0", "2.0.0" }, installed.Packages.Select(p => p.Version));
            installed.Apply(latest);
            Assert.True(installed.ComparePackages(latest));
            // BeforeAppliedPackages holds the list as it was just before Apply, that is, after
            // ApplyPackages.
            Assert.Equal(new[] { "1.1.0", "2.0.0" }, installed.BeforeAppliedPackages.Select(p => p.Version));
        }

        [Fact]
        public async Task Cleanup_RemovesUnlistedFoldersAndLooseFiles()
        {
            var list = await ListAsync(Repository, P("A", "1.1.0"));
            Directory.CreateDirectory(Path.Combine(PackageDir, "A_1.1.0"));
            Directory.CreateDirectory(Path.Combine(PackageDir, "A_1.0.0"));
            File.WriteAllText(Path.Combine(PackageDir, "A.mapack"), "");
            var completed = false;
            list.CleanupPackagesCompleted += (_, _) => completed = true;
            list.CleanupPackageDir();
            // Only the folder of the listed A 1.1.0 survives; the older A_1.0.0 folder and the
            // loose archive are removed.
            Assert.Equal(new[] { "A_1.1.0" }, Directory.GetFileSystemEntries(PackageDir).Select(Path.GetFileName));
            Assert.True(completed);
        }

        [Fact]
        public async Task Backup_ArchivesPackagesAndExtractsThemBack()
        {
            var list = await ListAsync(Repository, P("A", "1.1.0"));
            var dir = Directory.CreateDirectory(Path.Combine(PackageDir, "A_1.1.0")).FullName;
            File.WriteAllText(Path.Combine(dir, "a.txt"), "alpha");
            var backup = Path.Combine(_root, "backup");
            // With true the package folder is removed once it is archived into the backup folder.
            list.ArchivePackages(list.Packages, backup, true);
            Assert.False(Directory.Exists(dir));
            Assert.True(list.IsExistedBackupFiles(backup, list.Packages, ".mapack"));
            // Archiving a folder that is gone fails in the caller.
            Assert.Throws<DirectoryNotFoundException>(() => list.ArchivePackages(list.Packages, backup, true));
            // Extracting restores the folder from the backup, and the backup file is gone
            // afterwards.
            await list.ExtractPackagesAsync(list.Packages, backup, CancellationToken.None);
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(dir, "a.txt")));
            Assert.False(list.IsExistedBackupFiles(backup, list.Packages, ".mapack"));
        }
    }
}
