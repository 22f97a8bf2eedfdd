// Stand-in for Windows.ApplicationModel.PackageVersion (WinRT, Windows SDK): the four parts of a package version.
namespace Windows.ApplicationModel
{
    public struct PackageVersion
    {
        public ushort Major;
        public ushort Minor;
        public ushort Build;
        public ushort Revision;

        internal System.Version ToVersion() => new(Major, Minor, Build, Revision);
    }
}
