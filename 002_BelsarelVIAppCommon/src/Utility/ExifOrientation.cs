namespace Belsarel.VI.App.Common.Utility
{
    /// <summary>
    /// Exifの画像方向を定義します。
    /// </summary>
    /// <remarks>縦から撮影した画像を表示すると撮影した向きに対して、横を向きます。</remarks>
    public enum ExifOrientation
    {
        /// <summary>無し</summary>
        None = 1,
        /// <summary>X軸を反転</summary>
        FlipX = 2,
        /// <summary>180度回転</summary>
        Rotate180 = 3,
        /// <summary>180度回転とX軸反転</summary>
        Rotate180FlipX = 4,
        /// <summary>Y軸反転と90度回転</summary>
        Rotate90FlipX = 5,
        /// <summary>90度右回転</summary>
        Rotate90 = 6,
        /// <summary>X軸反転と270度回転</summary>
        Rotate270FlipX = 7,
        /// <summary>270度右回転</summary>
        Rotate270 = 8,
    }
}
