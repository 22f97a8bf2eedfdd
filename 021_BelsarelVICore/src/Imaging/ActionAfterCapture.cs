namespace Belsarel.VI.Core.Imaging
{
    /// <summary>
    /// 撮像（読み込み）後のファイルの扱い
    /// </summary>
    public enum ActionAfterCapture
    {
        /// <summary>
        /// そのまま残す
        /// </summary>
        None = 0,

        /// <summary>
        /// アーカイブフォルダへ移す
        /// </summary>
        Archive = 1,

        /// <summary>
        /// 削除する
        /// </summary>
        Delete = 2
    }
}
