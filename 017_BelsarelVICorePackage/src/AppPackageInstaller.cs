/*
 * Fetches a ZIP package from a repository that is either an existing local folder or, otherwise, a
 * web (WebDav) URL, copies it under the package's FileName into a download folder, and extracts it
 * into a package directory, deleting the ZIP by default. The expected order is IsDownloadableAsync
 * or IsDownloadedAsync, then DownloadAsync, then ExtractAsync. ArchiveAsync zips a directory back
 * into a package. IsInstalled and GetInstalledVersion inspect what is already extracted. Progress
 * is reported through events raised synchronously by the virtual On* methods, and a download
 * handler can ask for a retry.
 */
using Belsarel.VI.Core.Logging;
using System.IO.Compression;

namespace Belsarel.VI.Core.Package
{
    /// <summary>
    /// ZIP 形式のパッケージをフォルダまたは Web(WebDav) から取得し、パッケージディレクトリへ展開する
    /// </summary>
    public class AppPackageInstaller : IAppPackageInstaller
    {
        #region Field
        /// <summary>
        /// Copy chunk size in bytes; each read raises one progress event, so a 1 MiB file gives at
        /// least 13 events (1048576 / 81920 = 12.8), more if the source returns short reads.
        /// </summary>
        private const int BufferSize = 81920;
        #endregion
        #region Event
        public event EventHandler<PackageInstallationEventArgs>? DownloadPackageStarted;
        public event EventHandler<DownloadPackageProgressChangedEventArgs>? DownloadPackageProgressChanged;
        public event EventHandler<PackageInstallationEventArgs>? DownloadPackageCompleted;
        public event EventHandler<PackageInstallationEventArgs>? ExtractPackageStarted;
        public event EventHandler<ExtractPackageProgressChangedEventArgs>? ExtractPackageProgressChanged;
        public event EventHandler<ExtractPackageCompletedEventArgs>? ExtractPackageCompleted;
        #endregion
        /// <summary>
        /// パッケージファイルがダウンロード先に存在するか確認する
        /// </summary>
        public virtual Task<bool> IsDownloadedAsync(IAppPackage appPackage, string repository, string srcFileName, string dstDirPath)
        {
            // Only the local file is checked; repository and srcFileName are ignored and the
            // file's content is not verified.
            return Task.FromResult(File.Exists(Path.Combine(dstDirPath, appPackage.FileName)));
        }
        /// <summary>
        /// パッケージファイルがリポジトリ（フォルダまたは URL）から取得できるか確認する
        /// </summary>
        public virtual async Task<bool> IsDownloadableAsync(IAppPackage appPackage, string repository, string srcFileName)
        {
            // A path naming an existing directory is treated as a local repository; anything else
            // is taken as an absolute URL.
            if (Directory.Exists(repository))
            {
                return File.Exists(Path.Combine(repository, srcFileName));
            }
            // Only HttpRequestException becomes false; a repository string that is not an absolute
            // URI makes new Uri throw UriFormatException, which propagates.
            try
            {
                using var client = new HttpClient();
                using var request = new HttpRequestMessage(HttpMethod.Head, new Uri(new Uri(repository), srcFileName));
                using var response = await client.SendAsync(request).ConfigureAwait(false);
                return response.IsSuccessStatusCode;
            }
            catch (HttpRequestException)
            {
                return false;
            }
        }
        /// <summary>
        /// パッケージファイルをリポジトリ（フォルダまたは URL）からダウンロード先へ <see cref="IAppPackage.FileName"/> の名前で取得する。
        /// エラー時は <see cref="DownloadPackageProgressChangedEventArgs.IsErrorOccurred"/> を通知し、<see cref="DownloadPackageProgressChangedEventArgs.RetryOnError"/> が設定されればやり直す
        /// </summary>
        public virtual async Task DownloadAsync(IAppPackage appPackage, string repository, string srcFileName, string dstDirPath, CancellationToken token)
        {
            OnDownloadPackageStarted(new PackageInstallationEventArgs(appPackage));
            // The destination folder must exist before File.Create below.
            Directory.CreateDirectory(dstDirPath);
            var dstFilePath = Path.Combine(dstDirPath, appPackage.FileName);
            // Each pass restarts the whole transfer from byte zero; the counters below are reset
            // per attempt.
            while (true)
            {
                long downloadedSize = 0;
                long? totalSize = null;
                try
                {
                    // The response stays null for a local repository, so both sources share the
                    // copy loop through a plain Stream.
                    using var client = new HttpClient();
                    // ローカル
                    using var response = Directory.Exists(repository) ? null
                        // Web(WebDav)
                        : await client.GetAsync(new Uri(new Uri(repository), srcFileName), HttpCompletionOption.ResponseHeadersRead, token).ConfigureAwait(false);
                    // A non-success status throws here and reaches the catch, where a handler can
                    // request a retry.
                    response?.EnsureSuccessStatusCode();
                    using var src = response is null ? File.OpenRead(Path.Combine(repository, srcFileName)) : await response.Content.ReadAsStreamAsync(token).ConfigureAwait(false);
                    // totalSize stays null when the server sends no Content-Length, and progress
                    // events then carry null.
                    totalSize = response is null ? src.Length : response.Content.Headers.ContentLength;
                    // File.Create truncates any earlier partial or complete file.
                    using var dst = File.Create(dstFilePath);
                    var buffer = new byte[BufferSize];
                    int read;
                    while ((read = await src.ReadAsync(buffer, token).ConfigureAwait(false)) > 0)
                    {
                        await dst.WriteAsync(buffer.AsMemory(0, read), token).ConfigureAwait(false);
                        downloadedSize += read;
                        OnDownloadPackageProgressChanged(new DownloadPackageProgressChangedEventArgs(appPackage.Name, downloadedSize, totalSize));
                    }
                    // Reached only after the source stream is fully copied.
                    break;
                }
                catch (Exception e) when (e is not OperationCanceledException)
                {
                    // Removes the partial file before reporting. Cancellation is filtered out of
                    // this catch, so it ends the loop without any retry.
                    File.Delete(dstFilePath);
                    // The last argument marks an error. RetryOnError is read back from this same
                    // instance after the handlers return, so a handler must set it synchronously.
                    var args = new DownloadPackageProgressChangedEventArgs(appPackage.Name, downloadedSize, totalSize, true);
                    OnDownloadPackageProgressChanged(args);
                    if (!args.RetryOnError)
                    {
                        // Rethrows the original exception with its stack when no handler asked for
                        // a retry.
                        throw;
                    }
                    // The retry starts at once, with no delay or attempt limit.
                    LogManager.Logger.Warning($"Retry downloading package: {appPackage.Name}", e);
                }
            }
            OnDownloadPackageCompleted(new PackageInstallationEventArgs(appPackage));
        }
        /// <summary>
        /// ZIP ファイルを展開先ディレクトリへ展開する（既存ファイルは上書き）
        /// </summary>
        public virtual async Task ExtractAsync(IAppPackage appPackage, string srcFilePath, string dstDirPath, CancellationToken token, bool removeSrcFile = true)
        {
            OnExtractPackageStarted(new PackageInstallationEventArgs(appPackage));
            // Extraction runs on the thread pool, so the progress events are raised on that
            // thread. The token also stops the task if it has not started yet.
            await Task.Run(() =>
            {
                // Forces exactly one trailing separator, so the prefix check rejects sibling
                // folders: with baseDir "C:\pkg\", the entry "..\pkg2\x" resolves to "C:\pkg2\x"
                // and fails the check.
                var baseDir = Path.TrimEndingDirectorySeparator(Directory.CreateDirectory(dstDirPath).FullName) + Path.DirectorySeparatorChar;
                using (var archive = ZipFile.OpenRead(srcFilePath))
                {
                    var entries = archive.Entries;
                    for (var i = 0; i < entries.Count; i++)
                    {
                        token.ThrowIfCancellationRequested();
                        var path = Path.GetFullPath(Path.Combine(baseDir, entries[i].FullName));
                        // Ordinal, so the comparison is case-sensitive; an entry resolving outside
                        // baseDir aborts the whole extraction.
                        if (!path.StartsWith(baseDir, StringComparison.Ordinal))
                        {
                            throw new InvalidDataException("Package entry is outside the destination directory: " + entries[i].FullName);
                        }
                        // An empty Name means the entry path ends with a separator, so it is a
                        // directory entry.
                        if (entries[i].Name.Length == 0)
                        {
                            Directory.CreateDirectory(path);
                        }
                        else
                        {
                            // The parent is created because an archive need not contain entries
                            // for its directories.
                            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
                            entries[i].ExtractToFile(path, true);
                        }
                        // Counts every entry, including directory entries; the third of ten
                        // reports (3, 10).
                        OnExtractPackageProgressChanged(new ExtractPackageProgressChangedEventArgs(appPackage.Name, i + 1, entries.Count));
                    }
                }
                // Reached only if all entries were extracted, so the ZIP is kept when extraction
                // throws.
                if (removeSrcFile)
                {
                    File.Delete(srcFilePath);
                }
            }, token).ConfigureAwait(false);
            OnExtractPackageCompleted(new ExtractPackageCompletedEventArgs(appPackage, dstDirPath));
        }
        /// <summary>
        /// ディレクトリを ZIP ファイル（既定の名前は <see cref="IAppPackage.FileName"/>）に圧縮する
        /// </summary>
        public virtual Task ArchiveAsync(IAppPackage appPackage, string srcDirPath, string dstDirPath, string dstFileName = null!, bool removeSrcDir = true)
        {
            return Task.Run(() =>
            {
                // 圧縮元が無ければ既存のアーカイブを消さずに失敗する
                if (!Directory.Exists(srcDirPath))
                {
                    throw new DirectoryNotFoundException("Package directory not found: " + srcDirPath);
                }
                Directory.CreateDirectory(dstDirPath);
                // A null dstFileName falls back to the package's FileName.
                var dstFilePath = Path.Combine(dstDirPath, dstFileName ?? appPackage.FileName);
                // ZipFile.CreateFromDirectory throws if the target exists, so any earlier archive
                // is removed first.
                File.Delete(dstFilePath);
                ZipFile.CreateFromDirectory(srcDirPath, dstFilePath);
                if (removeSrcDir)
                {
                    // Recursive delete, done only after the archive was written.
                    Directory.Delete(srcDirPath, true);
                }
            });
        }
        /// <summary>
        /// 展開先フォルダが存在し、中身があればインストール済みとする
        /// </summary>
        public virtual bool IsInstalled(IAppPackage appPackage, string packageDirPath)
        {
            // An empty folder counts as not installed; appPackage is not used.
            return Directory.Exists(packageDirPath) && Directory.EnumerateFileSystemEntries(packageDirPath).Any();
        }
        /// <summary>
        /// パッケージディレクトリ内の「名前 + 区切り + バージョン」フォルダから最も新しいバージョンを取得する（無ければ null）
        /// </summary>
        public virtual string GetInstalledVersion(string packageDirPath, string packageName)
        {
            if (!Directory.Exists(packageDirPath))
            {
                return null;
            }
            // With the name "OpenCv" this gives the prefix "OpenCv_".
            var prefix = packageName + MAUtility.PackageFileDirSeparator;
            // Folders OpenCv_4.5.0, OpenCv_4.10.0 and OpenCv_beta give "4.5.0", "4.10.0" and
            // "beta"; "beta" fails parsing and is dropped, and version ordering returns "4.10.0",
            // where string ordering would pick "4.5.0". Returns null when nothing parses.
            return Directory.GetDirectories(packageDirPath, prefix + "*")
                .Select(d => Path.GetFileName(d).Substring(prefix.Length))
                .Where(v => System.Version.TryParse(v, out _))
                .OrderBy(v => System.Version.Parse(v))
                .LastOrDefault();
        }
        /// <summary>
        /// The On* methods are virtual so subclasses can intercept each notification; handlers run
        /// synchronously on the calling thread.
        /// </summary>
        protected virtual void OnDownloadPackageStarted(PackageInstallationEventArgs e)
        {
            DownloadPackageStarted?.Invoke(this, e);
        }
        protected virtual void OnDownloadPackageProgressChanged(DownloadPackageProgressChangedEventArgs e)
        {
            DownloadPackageProgressChanged?.Invoke(this, e);
        }
        protected virtual void OnDownloadPackageCompleted(PackageInstallationEventArgs e)
        {
            DownloadPackageCompleted?.Invoke(this, e);
        }
        protected virtual void OnExtractPackageStarted(PackageInstallationEventArgs e)
        {
            ExtractPackageStarted?.Invoke(this, e);
        }
        protected virtual void OnExtractPackageProgressChanged(ExtractPackageProgressChangedEventArgs e)
        {
            ExtractPackageProgressChanged?.Invoke(this, e);
        }
        protected virtual void OnExtractPackageCompleted(ExtractPackageCompletedEventArgs e)
        {
            ExtractPackageCompleted?.Invoke(this, e);
        }
    }
}
