namespace Belsarel.VI.App.Common.Utility
{
    #pragma warning disable 1591

    /// <summary>
    /// PNGの表面データキーワードを表します。
    /// </summary>
    public static class PngImageMetadataKeywords
    {
        /// <summary>アプリ情報</summary>
        public const string GeneratedPngMetaDataChunkKeyword = "Author";

        /// <summary>生成された1本線の両端位置</summary>
        public const string GeneratedRectangleChunkKeyword = "GeneratedRectangle";

        /// <summary>アプリ情報テキスト</summary>
        public const string GeneratedPngMetaDataChunkText = "BELSAREL AI Image Generator";
    }

    #pragma warning restore 1591
}
