namespace Belsarel.VI.Core.Package
{
    /// <summary>
    /// パッケージ処理の共通定義
    /// </summary>
    public static class MAUtility
    {
        /// <summary>
        /// 展開先フォルダ名でパッケージ名とバージョンを区切る文字列（例: OpenCv_4.5.0）
        /// </summary>
        public static string PackageFileDirSeparator => "_";
    }
}
