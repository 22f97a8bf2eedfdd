namespace Belsarel.VI.Core.Package
{
    /// <summary>
    /// アプリ・パッケージ（.mapack）の情報
    /// </summary>
    public interface IAppPackage
    {
        /// <summary>
        /// パッケージ名
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// バージョン
        /// </summary>
        string Version { get; set; }

        /// <summary>
        /// パッケージファイル名
        /// </summary>
        string FileName { get; set; }

        /// <summary>
        /// MSIX 形式のパッケージか
        /// </summary>
        bool IsMsixPackage { get; set; }

        /// <summary>
        /// パッケージディレクトリ内の展開先フォルダ名（名前 + 区切り + バージョン）
        /// </summary>
        string PackageDirName { get; }

        /// <summary>
        /// JSON 文字列に変換する
        /// </summary>
        string ToJson();
    }
}
