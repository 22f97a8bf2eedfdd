using System.Text.RegularExpressions;
using Belsarel.VI.Core.Logging;
using Windows.ApplicationModel;
using Windows.Foundation;
using Windows.Management.Deployment;
using Windows.Storage;

namespace Belsarel.VI.Core.Package
{
    /// <summary>
    /// Installs a MSIX application package.
    /// </summary>
    public class MsixAppPackageInstaller : AppPackageInstaller
    {
        /// <summary>
        /// Installs the application in the app package file.
        /// </summary>
        /// <param name="appPackage">Application package to be installed.</param>
        /// <param name="srcFilePath">Path to the app package file.</param>
        /// <param name="dstDirPath">Path to the destination directory for installation.</param>
        /// <param name="token">The token to monitor for cancellation requests.</param>
        /// <param name="removeSrcFile">
        /// <para><see langword="true"/> to remove the app package file specified in <paramref name="srcFilePath"/> after the installation attempt.</para>
        /// <para><see langword="false"/> to keep the app package file specified in <paramref name="srcFilePath"/>.</para>
        /// </param>
        /// <returns>A task that represents the asynchronous extract operation.</returns>
        public override async Task ExtractAsync(IAppPackage appPackage, string srcFilePath, string dstDirPath, CancellationToken token, bool removeSrcFile = true)
        {
            // Copied because the path may be redirected below, and the finally block deletes
            // whichever path was finally used.
            var filePath = srcFilePath;
            LogManager.Logger!.Information($"Extracting package started: {appPackage.Name}");
            OnExtractPackageStarted(new PackageInstallationEventArgs(appPackage));

            await Task.Run(() =>
            {
                try
                {
                    LogManager.Logger!.Information("Trying to install the app package...");
                    //Analysis disable once SYSLIB1054
                    AppRelaunchHelper.RegisterApplicationRestart("", AppRelaunchHelper.RestartFlags.NONE);
                    LogManager.Logger!.Information("Registered relaunch app");

                    var packageManager = new PackageManager();
                    var removedOldAppPackage = false;

                    using (System.Diagnostics.Process process = new System.Diagnostics.Process())
                    {
                        process.StartInfo = new System.Diagnostics.ProcessStartInfo
                        {
                            FileName = "powershell.exe",
                            Arguments = "",
                            RedirectStandardInput = true,
                            UseShellExecute = false,
                            RedirectStandardOutput = true,
                            CreateNoWindow = true
                        };

                        // Removal of the old package runs first; a zero exit code marks it removed
                        // and skips the path redirection step.
                        process.StartInfo.Arguments = "$package = Get-AppXPackage '*" + EscapeForPowerShell(appPackage.Name) + "*'; Remove-AppxPackage $package.PackageFullName";
                        try
                        {
                        process.Start();  // Start process
                        // Blocks until the shell step ends; standard output is redirected but
                        // never read, so large output could stall it.
                        process.WaitForExit();

                        if (process.ExitCode == 0)
                            removedOldAppPackage = true;
                        }
                        // No PowerShell (not Windows): go on as when the removal fails.
                        catch (System.ComponentModel.Win32Exception e)
                        {
                            LogManager.Logger!.Warning("Failed to start PowerShell.", e);
                        }
                    }

                    if (!removedOldAppPackage)
                    {
                        var localApplicationDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        LogManager.Logger!.Debug($"Local Application Data Folder Path: {localApplicationDataFolder}");

                        // Ordinal match, so differing case leaves the path unchanged; the prefix
                        // is then removed by length, assuming the match starts at index zero.
                        if (filePath.IndexOf(localApplicationDataFolder, StringComparison.Ordinal) >= 0)
                        {
                            var relativePackagePath = filePath.Remove(0, localApplicationDataFolder.Length);
                            // Drops the leading separator, otherwise Path.Combine would treat the
                            // remainder as rooted and discard the cache prefix.
                            if (relativePackagePath.StartsWith(Path.DirectorySeparatorChar.ToString() ?? "", StringComparison.Ordinal))
                                relativePackagePath = relativePackagePath.Remove(0, 1);

                            var localCacheFolder = ApplicationData.Current.LocalCacheFolder.Path;
                            LogManager.Logger!.Debug($"Local Cache Folder: {localCacheFolder}");
                            var tmpPath = Path.Combine(localCacheFolder, "ExternalLocation", relativePackagePath);
                            LogManager.Logger!.Debug($"Temporary Path: {tmpPath}");
                            // Falls back to the original path when the redirected one does not
                            // exist.
                            if (Directory.Exists(tmpPath) || File.Exists(tmpPath))
                                filePath = tmpPath;
                            else
                                LogManager.Logger!.Debug($"Path does not exist: {filePath}");
                        }
                    }

                    // Throws for a relative path; AddPackageAsync needs an absolute file URI.
                    var uri = new Uri(filePath);

                    var deploymentOperation = packageManager.AddPackageAsync(
                        uri,
                        null,
                        DeploymentOptions.ForceUpdateFromAnyVersion |
                        DeploymentOptions.ForceApplicationShutdown);

                    // The callback runs on another thread; the event turns the WinRT operation
                    // into a blocking wait inside Task.Run.
                    using var waitHandle = new ManualResetEvent(false);

                    var deploymentFailed = false;
                    // Set after the operation starts; WinRT invokes a Completed handler assigned
                    // to an already finished operation immediately, so no completion is missed.
                    deploymentOperation.Completed = (_, _) =>
                    {
                        if (deploymentOperation.Status == AsyncStatus.Error)
                        {
                            LogManager.Logger!.Warning($"Deployment Error: {deploymentOperation.GetResults().ErrorText}");
                            deploymentFailed = true;
                        }
                        // Signalled for every terminal status, including cancellation, which is
                        // not treated as a failure.
                        waitHandle.Set();
                    };

                    LogManager.Logger!.Information("Waiting for the installation to complete...");
                    // Waits without a timeout and ignores the cancellation token once deployment
                    // has started.
                    waitHandle.WaitOne();

                    if (deploymentFailed)
                        throw new ApplicationException("Failed to install the application package.");
                }
                finally
                {
                    // Always unregistered, so a later unrelated crash or close does not relaunch
                    // the app.
                    LogManager.Logger!.Information("Un-register relaunch app");
                    //Analysis disable once SYSLIB1054
                    AppRelaunchHelper.UnregisterApplicationRestart();

                    if (removeSrcFile)
                    {
                        LogManager.Logger!.Information("Delete the app package file");
                        if (File.Exists(filePath))
                            File.Delete(filePath);
                    }
                }
            }, token);

            LogManager.Logger!.Information($"Extracting package completed: {appPackage.Name}");
        }

        /// <summary>
        /// Determine if the specified application package has already installed or not.
        /// </summary>
        /// <param name="appPackage">Application package to determine whether it has installed or not.</param>
        /// <param name="packageDirPath">Path to the directory containing app package files.</param>
        /// <returns>
        /// <para><see langword="true"/> if the specified application package has already installed.</para>
        /// <para><see langword="false"/> if the specified application package has not installed yet.</para>
        /// </returns>
        public override bool IsInstalled(IAppPackage appPackage, string packageDirPath)
        {
            if (appPackage == null)
                throw new ArgumentNullException(nameof(appPackage));

            var packageManager = new PackageManager();
            foreach (var package in packageManager.FindPackagesForUser(""))
            {
                var packageName = package.Id.Name;
                var packageVersion = new Version(package.Id.Version.Major, package.Id.Version.Minor, package.Id.Version.Build, package.Id.Version.Revision).ToString();
                // Substring name match, so any package whose name contains appPackage.Name counts.
                if (packageName.Contains(appPackage.Name) && packageVersion == appPackage.Version)
                    return true;
            }

            return false;
        }

        private static string EscapeForPowerShell(string value)
        {
            // Doubles each straight or typographic single quote, the PowerShell escape inside
            // single-quoted strings; null becomes empty.
            return Regex.Replace(value ?? "", "['\u2018\u2019\u201A\u201B]", "$0$0");
        }
    }
}
