// Stand-in for the maker's licence client (Belsarel.VI.Core.Licensing), which cannot be had here.
namespace Belsarel.VI.Core.Licensing
{
    /// <summary>
    /// ライセンスファイルの検証結果
    /// </summary>
    public enum FileStatuses
    {
        /// <summary>
        /// 有効
        /// </summary>
        Ok,

        /// <summary>
        /// 埋め込み情報の時刻にずれがある
        /// </summary>
        EmbeddedInfoTimeLag,

        /// <summary>
        /// 有効期限を過ぎている
        /// </summary>
        ExpirationDateExceeded,
    }
}
