namespace Belsarel.VI.Core.Data;

/// <summary>
/// 画像処理の出力
/// </summary>
public interface IImageProcessingOutput : IDisposable
{
    /// <summary>複製する</summary>
    IImageProcessingOutput Clone();
}
