// Stand-in for Windows.Storage.ApplicationData (WinRT, Windows SDK): the data folders of the running app, here
// <LocalApplicationData>/Packages/<entry assembly name>/..., as Windows lays them out for a packaged app.
using System.Reflection;

namespace Windows.Storage
{
    public sealed class ApplicationData
    {
        private ApplicationData()
        {
        }

        public static ApplicationData Current { get; } = new();

        /// <summary>The app's local cache folder, made when first asked for, as it exists for an installed app.</summary>
        public StorageFolder LocalCacheFolder
        {
            get
            {
                var path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                    "Packages", Assembly.GetEntryAssembly()?.GetName().Name ?? "App", "LocalCache");
                return new StorageFolder(Directory.CreateDirectory(path).FullName);
            }
        }
    }
}
