namespace Belsarel.VI.App.Common.Utility.Png
{
    /// <summary>
    /// PNGの色種別を表します。
    /// </summary>
    public enum PngColorType
    {
        /// <summary> グレースケールの色情報</summary>
        Grayscale = 0,
        /// <summary> RGB（拡張情報なし）の色情報</summary>
        RGB = 2,
        /// <summary> 色空間指定制度つきのRGBの色情報</summary>
        IndexedColor = 3,
        /// <summary> アルファ付きグレースケールの色情報</summary>
        GrayscaleWithAlpha = 4,
        /// <summary> アルファ付きRGBの色情報</summary>
        RGBA = 6
    }
}
