/*
 * Pairs the bounding box held by the base ComparisonBoundingBox with the image used for
 * comparison, and owns that image, so Dispose disposes it. Clone yields an independent copy with
 * its own bounding box and image. ToComparisonBoundingBox drops the image and keeps only the box,
 * brightness and enabled state.
 */
using Belsarel.VI.Core.Data;
using System;

namespace Belsarel.VI.Core.Prediction.Image.Comparison;

/// <summary>
/// 判定部で使う画像と白黒反転情報を格納した矩形
/// </summary>
public class ComparisonImageBoundingBox : ComparisonBoundingBox, IDisposable
{
    private readonly IImage _image;

    public IImage Image => _image;

    /// <summary>
    /// 判定に使用する格納物を指定して初期化する
    /// </summary>
    /// <param name="boundingBox">元になるBB</param>
    /// <param name="image">判定に使用する画像</param>
    public ComparisonImageBoundingBox(IBoundingBox boundingBox, IImage image) : base(boundingBox)
    {
        _image = image;
    }

    /// <summary>
    /// Used only by Clone, so that the copy keeps the source's IsEnabled value.
    /// </summary>
    private ComparisonImageBoundingBox(IBoundingBox boundingBox, IImage image, bool isEnabled) : base(boundingBox)
    {
        _image = image;
        IsEnabled = isEnabled;
    }

    /// <summary>
    /// 保持しているデータを複製する
    /// </summary>
    public ComparisonImageBoundingBox Clone()
    {
        var boundingBox = BoundingBox.Clone();

        // The image is cloned rather than shared, so disposing the copy leaves the source's image
        // intact; the Id is assigned again when the copy is added to a
        // ComparisonImageBoundingBoxList.
        var image = Image.Clone();

        var isEnable = IsEnabled;

        var source = new ComparisonImageBoundingBox(boundingBox, image, isEnable);

        return source;
    }

    #region 暫定対応用メソッド

    public ComparisonBoundingBox ToComparisonBoundingBox()
    {
        var boundingBox = BoundingBox.Clone();
        // A null Brightness stays null in the result.
        var brightness = Brightness?.Clone();
        var isEnable = IsEnabled;

        var comparisonBoundingBox = new ComparisonBoundingBox(boundingBox)
        {
            Brightness = brightness,
            IsEnabled = isEnable,
        };

        return comparisonBoundingBox;
    }

    #endregion

    #region IDisposable implement

    bool disposed = false;

    /// <summary>
    /// 継承先は必ずbase.Dispose(disposing)を呼び出してください
    /// </summary>
    /// <param name="disposing">IDisposable.Disposeから呼ばれたらtrue</param>
    protected virtual void Dispose(bool disposing)
    {
        if (disposed) return;

        // A call with disposing false returns without setting the flag, so a later Dispose(true)
        // still releases the image.
        if (!disposing) return;

        // マネージリソースの解放
        _image?.Dispose();

        disposed = true;
    }

    /// <summary>
    /// IDisposableの実装メソッド
    /// </summary>
    public void Dispose()
    {
        Dispose(true);

        // ファイナライザの抑制
        GC.SuppressFinalize(this);
    }

    #endregion
}
