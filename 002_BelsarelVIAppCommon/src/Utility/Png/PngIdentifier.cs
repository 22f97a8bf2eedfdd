#pragma warning disable 1591

namespace Belsarel.VI.App.Common.Utility.Png
{
    /// <summary>
    /// PNGに使う識別子を表します。
    /// </summary>
    public static class PngIdentifier
    {
        /// <summary>
        /// PNGを表すスタートマーカーです。
        /// </summary>
        public const ulong PngStartMarker = 0x89504E470D0A1A0A;

        /// <summary>
        /// IHDRを表すマーカーです。
        /// </summary>
        public const int IHDRMarker = 0x49484452;

        /// <summary>
        /// IDATを表すマーカーです。
        /// </summary>
        /// <remarks>複数に分割された"IDAT"を32768Bytesブロックに結合を行っているので、"IDAT"前後のチャンク（１つ）をスキップすることがあります。</remarks>
        public const uint PngDataMarker = 0x49444154;

        /// <summary>
        /// IENDを表すマーカーです。
        /// </summary>
        public const uint PngEndMarker = 0x49454E44;
    }
}

#pragma warning restore 1591
