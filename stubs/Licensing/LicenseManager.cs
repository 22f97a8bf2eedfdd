// Stand-in for the maker's licence client and its server (Belsarel.VI.Core.Licensing), which cannot
// be had here. It always refuses: no file is ever loaded as valid, no renewal or registration is
// accepted, and Validate never answers Ok.
using Belsarel.VI.Core.Licensing.Legacy;

namespace Belsarel.VI.Core.Licensing
{
    /// <summary>
    /// ライセンスの読み込み・検証・再取得
    /// </summary>
    public static class LicenseManager
    {
        /// <summary>
        /// 読み込みを試みたライセンスファイルのパス
        /// </summary>
        private static string _LicenseFilePath;

        /// <summary>
        /// モジュールの SKU
        /// </summary>
        public static string ModuleSKU { get; set; }

        /// <summary>
        /// ライセンスファイルを読み込む。署名を検証できないため、どのファイルも有効なライセンスとしては読み込まれない。
        /// </summary>
        public static void LoadFile(string folderPath, string licenseInfoFileName, string licenseFileName, bool isOnline = true)
        {
            _LicenseFilePath = folderPath == null || licenseFileName == null ? null : Path.Combine(folderPath, licenseFileName);
        }

        /// <summary>
        /// ライセンスサーバーからライセンスを再取得する。サーバーが無いため常に失敗する。
        /// </summary>
        public static Task Reload(License license)
        {
            return Task.FromException(new InvalidOperationException($"The licence server cannot be reached; no licence was renewed for {license?.MachineName}."));
        }

        /// <summary>
        /// 読み込んだライセンスを検証する。有効なライセンスは無いため、読み込みを止める状態を返す。
        /// </summary>
        public static FileStatuses Validate()
        {
            // A licence file that is present but cannot be verified counts as deviated; no file at
            // all counts as expired. Neither lets loading go on.
            return _LicenseFilePath != null && File.Exists(_LicenseFilePath)
                ? FileStatuses.EmbeddedInfoTimeLag
                : FileStatuses.ExpirationDateExceeded;
        }
    }
}
