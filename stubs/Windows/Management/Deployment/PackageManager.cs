// Stand-in for Windows.Management.Deployment.PackageManager (WinRT, Windows SDK): installs an .msix package (a zip
// holding AppxManifest.xml) into a per-user folder, <LocalApplicationData>/WindowsApps/<Name>_<Version>, and lists
// the packages installed there.
using System.IO.Compression;
using System.Xml.Linq;
using Windows.ApplicationModel;
using Windows.Foundation;

namespace Windows.Management.Deployment
{
    public class PackageManager
    {
        private const string ManifestFileName = "AppxManifest.xml";

        /// <summary>
        /// Packages go under the current user's LocalApplicationData, whereas Windows keeps them in
        /// a shared, protected WindowsApps folder under Program Files.
        /// </summary>
        private static string PackagesDirPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "WindowsApps");

        /// <summary>
        /// Installs the package file; another installed version of the same package is replaced, a lower version
        /// only with <see cref="DeploymentOptions.ForceUpdateFromAnyVersion"/>.
        /// </summary>
        public IAsyncOperationWithProgress<DeploymentResult, DeploymentProgress> AddPackageAsync(Uri packageUri, IEnumerable<Uri> dependencyPackageUris, DeploymentOptions deploymentOptions)
        {
            // The dependency URIs and ForceApplicationShutdown are ignored, and the package
            // signature is not checked; Windows installs the dependencies, closes the running app
            // under that flag, and refuses an unsigned or untrusted package.
            return new DeploymentOperation(() =>
            {
                try
                {
                    using var archive = ZipFile.OpenRead(packageUri.LocalPath);
                    var manifest = archive.GetEntry(ManifestFileName) ?? throw new InvalidDataException($"{ManifestFileName} is missing in {packageUri.LocalPath}");
                    PackageId id;
                    using (var stream = manifest.Open())
                    {
                        id = ReadPackageId(XDocument.Load(stream));
                    }
                    var others = FindPackagesForUser("").Where(p => p.Id.Name == id.Name).ToList();
                    if (others.Any(p => p.Id.Version.ToVersion() > id.Version.ToVersion()) && !deploymentOptions.HasFlag(DeploymentOptions.ForceUpdateFromAnyVersion))
                    {
                        return new DeploymentResult($"A higher version of {id.Name} is already installed.");
                    }
                    foreach (var other in others)
                    {
                        Directory.Delete(other.InstalledPath, true);
                    }
                    archive.ExtractToDirectory(Path.Combine(PackagesDirPath, id.Name + "_" + id.Version.ToVersion()));
                    return new DeploymentResult(null);
                }
                catch (Exception e)
                {
                    return new DeploymentResult(e.Message);
                }
            });
        }

        /// <summary>
        /// The packages installed for the user (the stand-in has one user: the id is not read).
        /// </summary>
        public IEnumerable<Package> FindPackagesForUser(string userSecurityId)
        {
            if (!Directory.Exists(PackagesDirPath))
            {
                yield break;
            }
            foreach (var dir in Directory.GetDirectories(PackagesDirPath))
            {
                var manifestPath = Path.Combine(dir, ManifestFileName);
                if (File.Exists(manifestPath))
                {
                    yield return new Package(ReadPackageId(XDocument.Load(manifestPath)), dir);
                }
            }
        }

        private static PackageId ReadPackageId(XDocument manifest)
        {
            var identity = manifest.Descendants().First(x => x.Name.LocalName == "Identity");
            var version = System.Version.Parse(identity.Attribute("Version")!.Value);
            return new PackageId(identity.Attribute("Name")!.Value, new PackageVersion
            {
                Major = (ushort)version.Major,
                Minor = (ushort)version.Minor,
                Build = (ushort)Math.Max(0, version.Build),
                Revision = (ushort)Math.Max(0, version.Revision),
            });
        }
    }
}
