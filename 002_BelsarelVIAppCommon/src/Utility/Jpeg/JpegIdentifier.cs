namespace Belsarel.VI.App.Common.Utility.Jpeg
{
    /// <summary>
    /// JPEGに使う識別子を表します。
    /// </summary>
    public static class JpegIdentifier
    {
        /// <summary>
        /// JPEGを表すスタートマーカーです。
        /// </summary>
        public const ushort JpegStartMarker = 0xFFD8;
    }
}
