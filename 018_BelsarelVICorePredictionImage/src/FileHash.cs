using System;
using System.IO;
using System.Security.Cryptography;

namespace Belsarel.VI.Core.Prediction.Image;

/// <summary>
/// ファイル内容のハッシュ値
/// </summary>
public static class FileHash
{
    /// <summary>
    /// ファイル内容の SHA-256 ハッシュ値を 16 進文字列で作成する
    /// </summary>
    /// <param name="path">ファイルのパス</param>
    public static string Create(string path)
    {
        using var stream = File.OpenRead(path);
        return Convert.ToHexString(SHA256.HashData(stream));
    }
}
