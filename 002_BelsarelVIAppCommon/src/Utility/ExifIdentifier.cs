namespace Belsarel.VI.App.Common.Utility
{
    #pragma warning disable 1591

    /// <summary>
    /// Exifに使う識別子を表します。
    /// </summary>
    public static class ExifIdentifier
    {
        /// <summary>
        /// Exifであることを表します。
        /// </summary>
        /// <remarks>ASCII "Exif"（リトルエンディアンで読み込んだ値）</remarks>
        public const int EXIFIdentifier = 0x66697845;

        /// <summary>
        /// リトルエンディアンで記録していることを表します。
        /// </summary>
        public const ushort LittleEndianIdentifier = 0x4949;

        /// <summary>
        /// 画像の向きを表します。
        /// </summary>
        public const ushort PropertyTagOrientation = 0x0112;
    }

    #pragma warning restore 1591
}
