using System;
using System.IO.Compression;
using System.Threading;
using System.Threading.Tasks;

namespace Belsarel.VI.Core.Package
{
    /// <summary>
    /// Removal is the default in both ExtractAsync and ArchiveAsync, so callers must pass false to
    /// keep the source file or folder. ArchiveAsync takes no CancellationToken and cannot be
    /// cancelled. Its dstFileName defaults to null, so implementations must handle a missing file
    /// name. Only download and extraction have events; archiving reports nothing. IsInstalled and
    /// GetInstalledVersion are synchronous, while the availability checks are asynchronous.
    /// </summary>
    public interface IAppPackageInstaller
    {
        /// <summary>
        /// 开始下载 <see cref="IAppPackage"/> 时发生
        /// </summary>
        event EventHandler<PackageInstallationEventArgs>? DownloadPackageStarted;

        /// <summary>
        /// 下载进度发生改变
        /// </summary>
        event EventHandler<DownloadPackageProgressChangedEventArgs>? DownloadPackageProgressChanged;

        /// <summary>
        /// 下载 <see cref="IAppPackage"/> 完成时发生
        /// </summary>
        event EventHandler<PackageInstallationEventArgs>? DownloadPackageCompleted;

        /// <summary>
        /// 开始解压缩 <see cref="IAppPackage"/> 时发生
        /// </summary>
        event EventHandler<PackageInstallationEventArgs>? ExtractPackageStarted;

        /// <summary>
        /// Reports extraction progress for an IAppPackage. Its completion event uses
        /// ExtractPackageCompletedEventArgs rather than the PackageInstallationEventArgs used by
        /// download completion, so handlers for the two completions are not interchangeable.
        /// </summary>
        event EventHandler<ExtractPackageProgressChangedEventArgs>? ExtractPackageProgressChanged;

        /// <summary>
        /// 解压缩 <see cref="IAppPackage"/> 完成时发生
        /// </summary>
        event EventHandler<ExtractPackageCompletedEventArgs>? ExtractPackageCompleted;

        /// <summary>
        /// 获取一个值，表示 <see cref="IAppPackage"/> 是否已存在于本地
        /// </summary>
        Task<bool> IsDownloadedAsync(IAppPackage appPackage, string repository, string srcFileName, string dstDirPath);

        /// <summary>
        /// 获取此 <see cref="IAppPackage"/> 是否可以被下载
        /// </summary>
        Task<bool> IsDownloadableAsync(IAppPackage appPackage, string repository, string srcFileName);

        /// <summary>
        /// 异步地从网络上下载指定的 <see cref="IAppPackage"/> 到本地
        /// </summary>
        Task DownloadAsync(IAppPackage appPackage, string repository, string srcFileName, string dstDirPath, CancellationToken token);

        /// <summary>
        /// 异步地将压缩文件解压到目标目录
        /// </summary>
        /// <param name="srcFilePath">压缩源文件地址</param>
        /// <param name="dstDirPath">解压目标路径</param>
        /// <param name="removeSrcFile">在解压完成后是否删除源文件</param>
        Task ExtractAsync(IAppPackage appPackage, string srcFilePath, string dstDirPath, CancellationToken token, bool removeSrcFile = true);

        /// <summary>
        /// 异步地将指定目录进行压缩并保存至目标文件
        /// </summary>
        /// <param name="srcDirPath">压缩源路径</param>
        /// <param name="dstDirPath">压缩目标路径</param>
        /// <param name="dstFileName">目标文件名称</param>
        /// <param name="removeSrcDir">在压缩完成后是否移除源文件夹</param>
        Task ArchiveAsync(IAppPackage appPackage, string srcDirPath, string dstDirPath, string dstFileName = null!, bool removeSrcDir = true);

        /// <summary>
        /// 获取一个值，表示 <see cref="IAppPackage"/> 是否已安装于目标路径
        /// </summary>
        bool IsInstalled(IAppPackage appPackage, string packageDirPath);

        /// <summary>
        /// 获取已安装的版本号
        /// </summary>
        string GetInstalledVersion(string packageDirPath, string packageName);
    }
}
