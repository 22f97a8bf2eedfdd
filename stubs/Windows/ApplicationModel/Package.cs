// Stand-in for Windows.ApplicationModel.Package (WinRT, Windows SDK): an installed package.
namespace Windows.ApplicationModel
{
    public sealed class Package
    {
        internal Package(PackageId id, string installedPath)
        {
            Id = id;
            InstalledPath = installedPath;
        }

        public PackageId Id { get; }

        /// <summary>Folder the package is installed in (the real class gives it as InstalledLocation).</summary>
        internal string InstalledPath { get; }
    }
}
