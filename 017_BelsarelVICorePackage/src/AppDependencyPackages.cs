/*
 * Holds an application's dependency package list as a data contract (application name, repository,
 * package directory and packages) and drives download, extraction, archiving, cleanup and version
 * comparison for those packages. Every package operation first resolves an installer, preferring
 * one registered by package name, else a new Msix or default installer. InstallPackagesAsync
 * downloads every package before extracting any, and re-raises installer events through this
 * object's own events by subscribing per call and unsubscribing in finally blocks.
 * GetLatestDependencyPackagesAsync reads a JSON manifest from a folder or URL, and Apply or
 * ApplyPackages then copy its packages into this instance.
 */
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Serialization;
using System.IO.Compression;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Package
{
    [DataContract]
    public class AppDependencyPackages: IAppDependencyPackages
    {
        #region Field
        /// <summary>
        /// Appended to AppName to name the manifest, so AppName "Viewer" gives
        /// "Viewer.mapack.dep.json".
        /// </summary>
        public const string DependencyPackagesFileExtension = ".mapack.dep.json"; // mapack.dep.json

        private string mAppName;
        private string mRepository;
        private string mPackageDirPath;
        /// <summary>
        /// Serializers that skip constructors, such as DataContractSerializer, do not run field
        /// initializers; the list is filled from the "packages" member when present.
        /// </summary>
        private List<AppPackage> mPackages = new();
        /// <summary>
        /// Stays null until Apply runs, then holds the package list that was current just before
        /// it.
        /// </summary>
        private IEnumerable<IAppPackage> beforeAppliedPackages;
        /// <summary>
        /// Keyed by package name and never serialized, since it has no DataMember; OnDeserializing
        /// recreates it so lookups do not hit a null dictionary.
        /// </summary>
        private Dictionary<string, IAppPackageInstaller> mInstaller = new();
        #endregion
        #region Property
        [DataMember(Name = "appName")]
        public string AppName { get => mAppName; set => mAppName = value; }
        [DataMember(Name = "repository")]
        public string Repository { get => mRepository; set => mRepository = value; }
        [DataMember(Name = "packageDirPath")]
        public string PackageDirPath { get => mPackageDirPath; set => mPackageDirPath = value; }
        /// <summary>
        /// Read-only view of the serialized list; callers change packages only through Apply and
        /// ApplyPackages.
        /// </summary>
        public IEnumerable<IAppPackage> Packages => InnerPackages;
        public IEnumerable<IAppPackage> BeforeAppliedPackages { get => beforeAppliedPackages; private set => beforeAppliedPackages = value; }
        [DataMember(Name = "packages")]
        protected List<AppPackage> InnerPackages { get => mPackages;  set => mPackages = value; }
        #endregion
        #region Event
        /// <summary>
        /// These download and extract events are raised only while InstallPackagesAsync has the
        /// handlers attached, and they pass on the installer's sender unchanged.
        /// </summary>
        public event EventHandler<PackageInstallationEventArgs>? DownloadPackageStarted;
        public event EventHandler<DownloadPackageProgressChangedEventArgs>? DownloadPackageProgressChanged;
        public event EventHandler<PackageInstallationEventArgs>? DownloadPackageCompleted;
        public event EventHandler<PackageInstallationEventArgs>? ExtractPackageStarted;
        public event EventHandler<ExtractPackageProgressChangedEventArgs>? ExtractPackageProgressChanged;
        public event EventHandler<ExtractPackageCompletedEventArgs>? ExtractPackageCompleted;
        public event EventHandler? CleanupPackagesStarted;
        public event EventHandler? CleanupPackagesCompleted;
        #endregion
        #region ComputedProperty
        /// <summary>
        /// 依存パッケージのファイル名
        /// </summary>
        protected string DependencyPackagesFileName => AppName + DependencyPackagesFileExtension;

        #endregion
        /// <summary>
        /// インストール処理を登録する
        /// </summary>
        /// <param name="packageName"></param>
        /// <param name="appPackageInstaller"></param>
        public virtual void RegisterInstaller(string packageName, IAppPackageInstaller appPackageInstaller)
        {
            // Installers are looked up on every call, so registration must happen before the
            // package operations that should use it.
            if (packageName == null)
            {
                throw new ArgumentNullException(nameof(packageName));
            }
            if (appPackageInstaller == null)
            {
                throw new ArgumentNullException(nameof(appPackageInstaller));
            }
            // Dictionary.Add throws ArgumentException if the same package name is registered
            // twice.
            mInstaller.Add(packageName, appPackageInstaller);
        }
        /// <summary>
        /// インストールが必要なパッケージを取得する
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerable<IAppPackage> GetRequiredInstallationPackages()
        {
            var result = new List<IAppPackage>();
            // Each package in Packages is checked under PackageDirPath joined with its
            // PackageDirName, the same path IsInstalled uses.
            var appPackageInstallers = GetAppPackageInstallers(Packages);
            foreach(var p in appPackageInstallers.Keys)
            {
                if(appPackageInstallers[p].IsInstalled(p, System.IO.Path.Combine(PackageDirPath, p.PackageDirName)) is false)
                {
                    result.Add(p);
                }
            }
            return result;
        }
        /// <summary>
        /// インストール済みか確認する
        /// </summary>
        /// <param name="appPackage"></param>
        /// <returns></returns>
        public virtual bool IsInstalled(IAppPackage appPackage)
        {
            return GetAppPackageInstaller(appPackage).IsInstalled(appPackage, System.IO.Path.Combine(PackageDirPath, appPackage.PackageDirName));
        }
        /// <summary>
        /// インストール済みのバージョンを取得する
        /// </summary>
        /// <param name="appPackage"></param>
        /// <returns></returns>
        public virtual string GetInstalledVersion(IAppPackage appPackage)
        {
            if(appPackage == null)
            {
                throw new ArgumentNullException(nameof(appPackage));
            }
            // Unlike IsInstalled, passes the package directory root and the package Name rather
            // than the joined package folder.
            return GetAppPackageInstaller(appPackage).GetInstalledVersion(PackageDirPath, appPackage.Name);
        }
        /// <summary>
        /// パッケージがβ存在するか確認する
        /// </summary>
        /// <param name="appPackage"></param>
        /// <returns></returns>
        public virtual Task<bool> IsDowalodedPackageAsync(IAppPackage appPackage)
        {
            // The repository is the source and PackageDirPath the local destination the installer
            // checks.
            return GetAppPackageInstaller(appPackage).IsDownloadedAsync(appPackage, Repository, appPackage.FileName, PackageDirPath);
        }
        /// <summary>
        /// パッケージがダウンロード可能か確認する
        /// </summary>
        /// <param name="appPackage"></param>
        /// <returns></returns>
        public virtual Task<bool> IsDowalodablePackageAsync(IAppPackage appPackage)
        {
            return GetAppPackageInstaller(appPackage).IsDownloadableAsync(appPackage, Repository, appPackage.FileName);
        }
        /// <summary>
        /// 最新バージョンのアプリ・パッケージを取得する
        /// </summary>
        /// <returns></returns>
        public virtual async Task<IAppDependencyPackages> GetLatestDependencyPackagesAsync()
        {
            // Assigned inside the local function, which the method awaits before returning it.
            AppDependencyPackages? latestAppDependencyPackages = null;
            // Local
            /// <summary>
            /// 最新の依存関係パッケージを取得する
            /// </summary>
            /// <returns></returns>
            async Task GetLatestDependencyPackagesLocalAsync()
            {
                // ローカル
                if (Directory.Exists(Repository))
                {
                    // An existing directory counts as a local repository; any other value is
                    // treated as an absolute URI, and new Uri throws if it is not one.
                    var text = await File.ReadAllTextAsync(System.IO.Path.Combine(Repository, DependencyPackagesFileName));
                    latestAppDependencyPackages = JsonSerializer.FromJsonString<AppDependencyPackages>(text);
                }
                // Web(WebDav)
                else
                {
                    var requestUri = new Uri(new Uri(Repository), DependencyPackagesFileName);
                    using var client = new HttpClient();
                    var response = await client.GetAsync(requestUri).ConfigureAwait(false);
                    // Non-success status codes throw HttpRequestException, which reaches the
                    // caller through the awaited Task.Run.
                    response.EnsureSuccessStatusCode();
                    var result = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    latestAppDependencyPackages = JsonSerializer.FromJsonString<AppDependencyPackages>(result);
                }
                // The manifest's folder is replaced with this instance's local folder so that
                // calls on the returned object work on local files; this assumes deserialization
                // returned an object.
                latestAppDependencyPackages!.PackageDirPath = PackageDirPath;
            }
            await Task.Run(GetLatestDependencyPackagesLocalAsync).ConfigureAwait(false);
            // Returns a separate instance and leaves this one unchanged; Apply is what adopts its
            // contents.
            return latestAppDependencyPackages!;
        }
        /// <summary>
        /// AppDependencyPackagesで定義されたパッケージを指定されたディレクトリからインストールする
        /// </summary>
        /// <param name="appPackages"></param>
        /// <param name="token"></param>
        /// <param name="srcFilePathList"></param>
        /// <returns></returns>
        public virtual async Task InstallPackagesAsync(IEnumerable<IAppPackage> appPackages, CancellationToken token, IReadOnlyDictionary<IAppPackage, string>? srcFilePathList = null)
        {
            if (appPackages == null)
            {
                throw new ArgumentNullException(nameof(appPackages));
            }
            // Installers are resolved once here, so each package uses the same installer instance
            // for both the download and the extract phase.
            var appPackageInstallers = GetAppPackageInstallers(appPackages);
            // ダウンロード
            LogManager.Logger.Information($"{Strings.Resource.InstallPackageLogMessage1}{Strings.Resource.InstallPackageLogMessage2}");
            // All downloads finish before any extraction starts, so a failed or cancelled download
            // stops the call before anything is extracted.
            foreach (var package in appPackageInstallers.Keys)
            {
                // The return values are discarded; these calls only throw InvalidDataException if
                // FileName or PackageDirName would leave the package directory, before any
                // download begins.
                CombineWithPackageDir(package.FileName);
                CombineWithPackageDir(package.PackageDirName);
                // Already-downloaded packages are skipped even when srcFilePathList names another
                // source for them.
                if(await appPackageInstallers[package].IsDownloadedAsync(package, Repository, package.FileName, PackageDirPath))
                {
                    LogManager.Logger.Information(Strings.Resource.InstallPackageLogMessage3 + package.FileName);
                    continue;
                }
                try
                {
                    // Handlers are removed in finally because registered installers outlive this
                    // call; without that, each further install would raise every event one more
                    // time.
                    appPackageInstallers[package].DownloadPackageStarted += OnDownloadPackageStarted;
                    appPackageInstallers[package].DownloadPackageProgressChanged += OnDownloadPackageProgressChanged;
                    appPackageInstallers[package].DownloadPackageCompleted += OnDownloadPackageCompleted;
                    if (srcFilePathList?.ContainsKey(package) is true)
                    {
                        // A listed source is a full file path split into folder and name, so
                        // "C:\pkgs\Lib.zip" downloads "Lib.zip" from "C:\pkgs".
                        await appPackageInstallers[package].DownloadAsync(package, Path.GetDirectoryName(srcFilePathList[package])!, Path.GetFileName(srcFilePathList[package]), PackageDirPath, token).ConfigureAwait(false);
                    }
                    else
                    {
                        await appPackageInstallers[package].DownloadAsync(package, Repository, package.FileName, PackageDirPath, token).ConfigureAwait(false);
                    }
                }
                finally
                {
                    appPackageInstallers[package].DownloadPackageStarted -= OnDownloadPackageStarted;
                    appPackageInstallers[package].DownloadPackageProgressChanged -= OnDownloadPackageProgressChanged;
                    appPackageInstallers[package].DownloadPackageCompleted -= OnDownloadPackageCompleted;
                }
            }
            LogManager.Logger.Information($"{Strings.Resource.InstallPackageLogMessage4}");
            // 展開
            LogManager.Logger.Information($"{Strings.Resource.InstallPackageLogMessage5}");
            // Every package is extracted, including those the download loop skipped as already
            // downloaded.
            foreach (var package in appPackageInstallers.Keys)
            {
                try
                {
                    appPackageInstallers[package].ExtractPackageStarted += OnExtractPackageStarted;
                    appPackageInstallers[package].ExtractPackageProgressChanged += OnExtractPackageProgressChanged;
                    appPackageInstallers[package].ExtractPackageCompleted += OnExtractPackageCompleted;
                    await appPackageInstallers[package].ExtractAsync(package, CombineWithPackageDir(package.FileName), CombineWithPackageDir(package.PackageDirName), token, true).ConfigureAwait(false);
                }
                finally
                {
                    appPackageInstallers[package].ExtractPackageStarted -= OnExtractPackageStarted;
                    appPackageInstallers[package].ExtractPackageProgressChanged -= OnExtractPackageProgressChanged;
                    appPackageInstallers[package].ExtractPackageCompleted -= OnExtractPackageCompleted;
                }
            }
            LogManager.Logger.Information($"{Strings.Resource.InstallPackageLogMessage6};");
        }
        /// <summary>
        /// パッケージディレクトリからAppDependencyPackagesで定義されていないフォルダを削除する
        /// </summary>
        public virtual void CleanupPackageDir()
        {
            LogManager.Logger.Information("Start CleanupPackageDir.");
            OnCleanupPackagesStarted();
            // パッケージディレクトリのファイル・ディレクトリが最新のパッケージのものであるか確認する
            var subDirPaths = Directory.GetDirectories(PackageDirPath);
            for (int i = 0; i < subDirPaths.Length; i++)
            {
                // A folder is kept when any package's PackageDirName occurs anywhere in its full
                // path, so a name "Lib" also keeps "LibOld", and a name contained in
                // PackageDirPath itself keeps every folder.
                if (Packages.Any(p => subDirPaths[i].Contains(p.PackageDirName)) is false)
                {
                    try
                    {
                        // Deletion is recursive; a failure is logged and the loop moves on to the
                        // next folder.
                        Directory.Delete(subDirPaths[i], true);
                    }
                    catch(Exception e)
                    {
                        LogManager.Logger.Error(Strings.Resource.ExceptionMessage2, e);
                        //続行
                    }
                }
            }
            // パッケージバックアップファイルを削除
            var filePaths = Directory.GetFiles(PackageDirPath);
            foreach (var filePath in filePaths)
            {
                try
                {
                    File.Delete(filePath);
                }
                catch(Exception e)
                {
                    LogManager.Logger.Warning(Strings.Resource.ExceptionMessage3,e);
                    // 続行
                }
            }
            // Raised even when some deletions failed, but not when listing the directory throws.
            OnCleanupPackagesCompleted();
            LogManager.Logger.Information("End CleanupPackageDir.");
        }
        /// <summary>
        /// 指定されたパッケージと比較する
        /// </summary>
        /// <param name="appDependencyPackages"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public bool ComparePackages(IAppDependencyPackages appDependencyPackages)
        {
            if (appDependencyPackages == null)
            {
                throw new ArgumentNullException(nameof(appDependencyPackages));
            }
            // Equal counts are required first, so that matching each of this set's names in the
            // other set covers both sets.
            if (Packages.Count() != appDependencyPackages.Packages.Count())
            {
                return false;
            }
            foreach (var p in Packages)
            {
                var target = appDependencyPackages.Packages.FirstOrDefault(a => a.Name == p.Name);
                if(target is null)
                {
                    return false;
                }
                // Versions are compared as strings, so "1.0" and "1.0.0" count as different.
                if(target.Version != p.Version)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// アップデートされたパッケージ一式に含まれるパッケージとこのパッケージのバージョン等を比較し、アップデートの必要があるパッケージを取得する
        /// </summary>
        /// <param name="appDependencyPackages"></param>
        /// <returns></returns>
        public IEnumerable<(IAppPackage Current, IAppPackage Update)> GetUpgradedPackages(IAppDependencyPackages appDependencyPackages)
        {
            var result = new List<(IAppPackage, IAppPackage)>();
            foreach (var p in Packages)
            {
                // Each dot-separated part is parsed with int.Parse, so a part such as "1-beta"
                // throws FormatException.
                var currentVersion = p.Version.Split('.').Select(a => int.Parse(a));
                // SingleOrDefault throws InvalidOperationException if the update set holds two
                // packages with this name; names that exist only in the update set are never
                // reported.
                var updateTarget = appDependencyPackages.Packages.Where(a => a.Name == p.Name).SingleOrDefault();
                if (updateTarget is null)
                {
                    continue;
                }
                var updateTargetVersion = updateTarget.Version.Split('.').Select(a => int.Parse(a));
                // Parts are compared numerically up to the shorter version: current "1.2.3"
                // against update "1.10.0" first differs at (10, 2), so it is an upgrade, while
                // "1.2" against "1.2.1" has no difference and is not.
                var comp = updateTargetVersion.Zip(currentVersion, (a, b) => new { A = a, B = b });
                var firstDifference = comp.FirstOrDefault(a => a.A != a.B);
                if (firstDifference is not null && firstDifference.A > firstDifference.B)
                {
                    result.Add((p, updateTarget));
                }
            }
            return result;
        }
        /// <summary>
        /// 指定された依存パッケージの内容を適用する
        /// </summary>
        /// <param name="appDependencyPackages"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public void Apply(IAppDependencyPackages appDependencyPackages)
        {
            if (appDependencyPackages == null)
            {
                throw new ArgumentNullException(nameof(appDependencyPackages));
            }
            // Keeps the old list object; InnerPackages is replaced with a new list below, so this
            // snapshot is not changed afterwards.
            BeforeAppliedPackages = Packages;
            // 更新
            Repository = appDependencyPackages.Repository;
            var packages = new List<AppPackage>();
            foreach (var p in appDependencyPackages.Packages)
            {
                // Each package is rebuilt from Name, Version, FileName and IsMsixPackage alone, so
                // no reference to the source objects is kept.
                packages.Add(new AppPackage(p.Name, p.Version, p.FileName, p.IsMsixPackage));
            }
            InnerPackages = packages;
        }
        public void ApplyPackages(IEnumerable<IAppPackage> applyPackages)
        {
            var newPackages = new List<AppPackage>();
            // Keeps this set's membership and order: packages matched by Name are replaced, the
            // rest are copied, and unmatched entries of applyPackages are ignored.
            // BeforeAppliedPackages is not touched.
            foreach(var p in InnerPackages)
            {
                var applyTarget = applyPackages.FirstOrDefault(a => a.Name == p.Name);
                if(applyTarget is not null)
                {
                    newPackages.Add(new AppPackage(applyTarget.Name, applyTarget.Version, applyTarget.FileName, applyTarget.IsMsixPackage));
                }
                else
                {
                    newPackages.Add(new AppPackage(p.Name, p.Version, p.FileName, p.IsMsixPackage));
                }
            }
            InnerPackages = newPackages;
        }
        /// <summary>
        /// 指定したパッケージをアーカイブする
        /// </summary>
        /// <param name="dstDirPath"></param>
        /// <param name="removeSrcDir"></param>
        public void ArchivePackage(IAppPackage package, string dstDirPath, bool removeSrcDir)
        {
            // The source folder is checked to stay inside PackageDirPath before archiving.
            ArchivePackage(package,
                CombineWithPackageDir(package.PackageDirName),
                dstDirPath,
                removeSrcDir);
        }
        /// <summary>
        /// The archive is written to dstDirPath under the package's FileName.
        /// </summary>
        public void ArchivePackage(IAppPackage package, string srcDirPath, string dstDirPath, bool removeSrcDir)
        {
            var archivePackageInstaller = GetAppPackageInstaller(package);
            // Waits for archiving to finish, so any failure is thrown here.
            archivePackageInstaller.ArchiveAsync(
                package,
                srcDirPath,
                dstDirPath,
                package.FileName, removeSrcDir).GetAwaiter().GetResult();
        }
        public void ArchivePackages(IEnumerable<IAppPackage> packages, string? dstDirPath, bool removeSrcDir)
        {
            // Packages are archived one after another; the first failure stops the rest.
            foreach (var p in packages)
            {
                ArchivePackage(p, dstDirPath, removeSrcDir);
            }
        }
        /// <summary>
        /// 指定したパッケージを展開する
        /// </summary>
        /// <param name="package"></param>
        /// <param name="sourceDirPath"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task ExtractPackageAsync(IAppPackage package, string sourceDirPath, CancellationToken token)
        {
            var appPackageInstaller = GetAppPackageInstaller(package);
            // Only the destination is checked against PackageDirPath. No handlers are attached
            // here, so this object's extract events are not raised.
            await appPackageInstaller.ExtractAsync(package, System.IO.Path.Combine(sourceDirPath, package.FileName), CombineWithPackageDir(package.PackageDirName), token, true);
        }
        /// <summary>
        /// 指定した一式のパッケージを展開する
        /// </summary>
        /// <param name="packages"></param>
        /// <param name="sourceDirPath"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        public async Task ExtractPackagesAsync(IEnumerable<IAppPackage> packages, string sourceDirPath, CancellationToken token)
        {
            foreach (var p in packages)
            {
                await ExtractPackageAsync(p, sourceDirPath, token);
            }
        }
        /// <summary>
        /// 指定したパッケージの一式の中から、このインスタンスの一式で定義されたパッケージより新しいバージョンを返す
        /// </summary>
        /// <param name="packages"></param>
        /// <param name="ignoreNotExistPackage"></param>
        /// <returns></returns>
        public IEnumerable<IAppPackage> FindNewerAppPackage(IEnumerable<IAppPackage> packages, bool ignoreNotExistPackage)
        {
            var result = new List<IAppPackage>();
            foreach (var p in packages)
            {
                // Packages absent from this set are returned unless ignoreNotExistPackage is true.
                var target = Packages.FirstOrDefault(a => a.Name == p.Name);
                if (target is null)
                {
                    if (!ignoreNotExistPackage)
                    {
                        result.Add(p);
                    }
                    continue;
                }
                // System.Version needs two to four numeric parts and throws otherwise; "1.9.0"
                // against "1.10.0" counts as newer, and "1.2" against "1.2.0" does too, because a
                // missing part ranks below zero.
                if (new Version(target.Version) < new Version(p.Version))
                {
                    result.Add(p);
                }
            }
            return result;
        }
        /// <summary>
        /// These forwarders are the handlers attached to installers during InstallPackagesAsync.
        /// </summary>
        protected virtual void OnDownloadPackageStarted(object sender, PackageInstallationEventArgs eventArgs)
        {
            DownloadPackageStarted?.Invoke(sender, eventArgs);
        }
        protected virtual void OnDownloadPackageProgressChanged(object sender, DownloadPackageProgressChangedEventArgs eventArgs)
        {
            DownloadPackageProgressChanged?.Invoke(sender, eventArgs);
        }
        protected virtual void OnDownloadPackageCompleted(object sender, PackageInstallationEventArgs eventArgs)
        {
            DownloadPackageCompleted?.Invoke(sender, eventArgs);
        }
        protected virtual void OnExtractPackageStarted(object sender, PackageInstallationEventArgs eventArgs)
        {
            ExtractPackageStarted?.Invoke(sender, eventArgs);
        }
        protected virtual void OnExtractPackageProgressChanged(object sender, ExtractPackageProgressChangedEventArgs eventArgs)
        {
            ExtractPackageProgressChanged?.Invoke(sender, eventArgs);
        }
        protected virtual void OnExtractPackageCompleted(object sender, ExtractPackageCompletedEventArgs eventArgs)
        {
            ExtractPackageCompleted?.Invoke(sender, eventArgs);
        }
        /// <summary>
        /// Cleanup events use this instance as the sender.
        /// </summary>
        protected virtual void OnCleanupPackagesStarted()
        {
            CleanupPackagesStarted?.Invoke(this, EventArgs.Empty);
        }
        protected virtual void OnCleanupPackagesCompleted()
        {
            CleanupPackagesCompleted?.Invoke(this, EventArgs.Empty);
        }
        #region Inherit
        private IAppPackageInstaller GetAppPackageInstaller(IAppPackage appPackage)
        {
            IAppPackageInstaller? result = null;
            // A registration by Name takes priority over IsMsixPackage; otherwise a new installer
            // is created on every call, so unregistered packages share no installer state between
            // calls.
            if (mInstaller.ContainsKey(appPackage.Name))
            {
                result = mInstaller[appPackage.Name];
            }
            else if (appPackage.IsMsixPackage)
            {
                result = new MsixAppPackageInstaller();
            }
            else
            {
                result = new AppPackageInstaller();
            }
            return result;
        }
        private string CombineWithPackageDir(string relativePath)
        {
            // An empty PackageDirPath means the current directory; the base gets a trailing
            // separator so that "C:\pkgs2\x" is not accepted as inside "C:\pkgs".
            var baseDir = Path.GetFullPath(string.IsNullOrEmpty(PackageDirPath) ? "." : PackageDirPath);
            var basePrefix = Path.EndsInDirectorySeparator(baseDir) ? baseDir : baseDir + Path.DirectorySeparatorChar;
            // Rooted or ".." paths are resolved first, so "..\other" under "C:\pkgs" becomes
            // "C:\other" and throws; an empty relative path resolves to the base itself, which
            // also fails the prefix test.
            var fullPath = Path.GetFullPath(Path.Combine(baseDir, relativePath));
            if (!fullPath.StartsWith(basePrefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("Package path is outside the package directory: " + relativePath);
            }
            // Returns the combination with PackageDirPath as given, not the normalized full path
            // used for the check.
            return Path.Combine(PackageDirPath, relativePath);
        }
        private Dictionary<IAppPackage, IAppPackageInstaller> GetAppPackageInstallers(IEnumerable<IAppPackage> appPackages)
        {
            var result = new Dictionary<IAppPackage, IAppPackageInstaller>();
            foreach (var package in appPackages!)
            {
                // Dictionary.Add throws if two entries are equal as keys under IAppPackage's
                // equality.
                result.Add(package, GetAppPackageInstaller(package));
            }
            return result;
        }
        /// <summary>
        /// デシリアライズ処理の前に実行されるメソッド
        /// </summary>
        /// <param name="context"></param>
        [OnDeserializing]
        protected void OnDeserializing(StreamingContext context)
        {
            // Recreates the registration dictionary, which is not part of the data contract, so
            // RegisterInstaller and lookups work on a deserialized instance.
            mInstaller = new Dictionary<string, IAppPackageInstaller>();
        }
        #endregion
        public bool IsExistedBackupFiles(string backUpDir, IEnumerable<IAppPackage> appPackages, string fileExtension)
        {
            var isExisted = false;
            if (Directory.Exists(backUpDir))
            {
                // Only the count is compared: with three packages, any three files with the
                // extension give true whatever their names, and a missing folder gives false.
                isExisted = Directory.GetFiles(backUpDir, "*" + fileExtension).Length == appPackages.Count();
            }
            return isExisted;
        }
    }
}
