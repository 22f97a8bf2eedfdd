/*
 * Collects the image bounding boxes used for comparison and gives each one an Id in insertion
 * order. Callers can count enabled boxes, look one up by its bounding box, or deep-copy the whole
 * list; the copy numbers its boxes afresh from 0 in the same order. The list owns its boxes, and
 * disposing it disposes each box and, through it, each box's image.
 */
using Belsarel.VI.Core.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belsarel.VI.Core.Prediction.Image.Comparison;

/// <summary>
/// 判定部で使う複数の画像を格納した矩形群
/// </summary>
public class ComparisonImageBoundingBoxList : IDisposable
{
    private readonly List<ComparisonImageBoundingBox> _comparisonImageBoundingBoxes = new List<ComparisonImageBoundingBox>();

    /// <summary>
    /// 矩形の情報を有効(ON)にしていて、且つ配列上で使用する場所を限定する外部から参照する値(原則的に0から開始させること)
    /// </summary>
    private int _usingIndex = 0;

    /// <summary>
    /// 現在保持している矩形群
    /// </summary>
    public IReadOnlyList<ComparisonImageBoundingBox> ComparisonImageBoundingBoxes => _comparisonImageBoundingBoxes;

    /// <summary>
    /// 矩形群にComparisonImageBoundingBoxを追加する
    /// </summary>
    /// <param name="comparisonImageBoundingBox">追加する矩形情報(とある数・座標情報に対する判定情報)</param>
    public void Add(ComparisonImageBoundingBox comparisonImageBoundingBox)
    {
        if (comparisonImageBoundingBox == null) throw new ArgumentNullException(nameof(comparisonImageBoundingBox));

        // _usingIndex only grows, so Ids run 0, 1, 2 in the order boxes are added; the same box
        // added twice appears twice and keeps the later Id.
        comparisonImageBoundingBox.Id = _usingIndex;

        _usingIndex++;

        _comparisonImageBoundingBoxes.Add(comparisonImageBoundingBox);
    }

    /// <summary>
    /// 現在有効な矩形情報(処理に使用する情報)の合計数を取得する
    /// </summary>
    /// <returns>有効な矩形情報の合計数</returns>
    public int GetEnableCount() => ComparisonImageBoundingBoxes.Count(x => x.IsEnabled);

    public bool Any() => _comparisonImageBoundingBoxes.Any();


    public ComparisonImageBoundingBox GetComparisonBoundingBox(IBoundingBox boundingBox)
    {
        if (boundingBox == null)
        {
            return null;
        }

        // Returns the first box whose BoundingBox.Equal reports a match, or null when none matches
        // or the argument is null.
        return ComparisonImageBoundingBoxes.FirstOrDefault(x => x.BoundingBox.Equal(boundingBox));
    }

    /// <summary>
    /// 保持しているデータを複製する
    /// </summary>
    public ComparisonImageBoundingBoxList Clone()
    {
        var newComparisonImageBoundingBoxList = new ComparisonImageBoundingBoxList();

        foreach (var comparisonImageBoundingBox in ComparisonImageBoundingBoxes)
        {
            // Each box is cloned with its own image, and Add gives the copies Ids 0, 1, 2 in
            // source order, whatever Ids the source boxes carry.
            newComparisonImageBoundingBoxList.Add(comparisonImageBoundingBox.Clone());
        }

        return newComparisonImageBoundingBoxList;
    }

    #region IDisposable implement

    bool disposed = false;

    /// <summary>
    /// 継承先は必ずbase.Dispose(disposing)を呼び出すこと
    /// </summary>
    /// <param name="disposing">IDisposable.Disposeから呼ばれたらtrue</param>
    protected virtual void Dispose(bool disposing)
    {
        if (disposed) return;

        if (!disposing) return;

        // マネージリソースの解放
        if (_comparisonImageBoundingBoxes.Any())
        {
            // Disposing a box also disposes its image; the boxes stay in the list afterwards.
            foreach (var comparisonImageBoundingBox in _comparisonImageBoundingBoxes)
            {
                comparisonImageBoundingBox?.Dispose();
            }
        }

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
