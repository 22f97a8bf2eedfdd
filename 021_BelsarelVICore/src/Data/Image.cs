namespace Belsarel.VI.Core.Data;

/// <summary>
/// 画像ファイルに関する補助
/// </summary>
public static class Image
{
    /// <summary>
    /// 読み込める画像ファイルの拡張子
    /// </summary>
    private static readonly HashSet<string> SupportedExtensions = new(StringComparer.OrdinalIgnoreCase)
    {
        ".bmp", ".dib", ".jpg", ".jpeg", ".jpe", ".png", ".tif", ".tiff", ".webp", ".pbm", ".pgm", ".ppm",
    };

    /// <summary>
    /// 拡張子から、読み込める画像ファイルかどうかを返す
    /// </summary>
    public static bool IsSupportedFileType(string filePath)
        => !string.IsNullOrEmpty(filePath) && SupportedExtensions.Contains(Path.GetExtension(filePath));
}
