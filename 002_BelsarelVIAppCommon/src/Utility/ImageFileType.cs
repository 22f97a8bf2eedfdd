namespace Belsarel.VI.App.Common.Utility
{
    /// <summary>
    /// 画像ファイル形式を表します。
    /// </summary>
    public enum ImageFileType
    {
        /// <summary>JPEG</summary>
        Jpeg,
        /// <summary>PNG</summary>
        Png,
        /// <summary>ビットマップ</summary>
        Bmp,
        /// <summary>PNM</summary>
        Pnm,
        /// <summary>Tiff</summary>
        Tiff,
        /// <summary>その他</summary>
        Other
    }
}
