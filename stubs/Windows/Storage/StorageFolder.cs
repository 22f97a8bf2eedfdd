// Stand-in for Windows.Storage.StorageFolder (WinRT, Windows SDK): a folder, of which callers read the path.
namespace Windows.Storage
{
    public sealed class StorageFolder
    {
        internal StorageFolder(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
