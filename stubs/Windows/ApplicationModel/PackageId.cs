// Stand-in for Windows.ApplicationModel.PackageId (WinRT, Windows SDK): name and version of a package.
namespace Windows.ApplicationModel
{
    public sealed class PackageId
    {
        internal PackageId(string name, PackageVersion version)
        {
            Name = name;
            Version = version;
        }

        public string Name { get; }

        public PackageVersion Version { get; }
    }
}
