// Stand-in for the maker's licence client (Belsarel.VI.Core.Licensing), which cannot be had here.
// The maker's signed licence format cannot be read here, so no embedded licence is ever found valid.
namespace Belsarel.VI.Core.Licensing
{
    /// <summary>
    /// Runtime に埋め込まれたライセンス情報
    /// </summary>
    public static class LicenseInfo
    {
        /// <summary>
        /// Runtime ライセンスファイル名
        /// </summary>
        private const string RuntimeLicenseFileName = "RuntimeLicense.mllf";

        /// <summary>
        /// フォルダ内の Runtime ライセンスファイルのパスを取得する
        /// </summary>
        public static string GetRuntimeLicenseFilePath(string directory)
        {
            return Path.Combine(directory ?? string.Empty, RuntimeLicenseFileName);
        }

        /// <summary>
        /// ライセンスファイルから有効期限を取得する。
        /// 署名を検証できないため、ファイルの有無にかかわらず有効期限は得られない（null）。
        /// </summary>
        public static DateTime? GetLicenseExpirationDate(string licenseFilePath)
        {
            // A missing file has no date, and a present one cannot have its signature checked
            // without the maker's key, so no date is ever read.
            return null;
        }
    }
}
