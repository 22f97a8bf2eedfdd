namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// アプリ共通の定数です。
    /// </summary>
    public static class CommonConstants
    {
        /// <summary>セグメンテーション集約結果ファイルの拡張子</summary>
        public const string AggregateSemanticSegmentationFileExtension = ".csv";

        /// <summary>分類集約結果ファイルの拡張子</summary>
        public const string AggregateClassificationFileExtension = ".csv";

        /// <summary>セグメンテーション集約結果ファイルの区切り文字</summary>
        public const string MergeResultSegmentationFileSeparator = ",";

        /// <summary>分類集約結果ファイルの区切り文字</summary>
        public const string MergeResultClassificationFileSeparator = ",";
    }
}
