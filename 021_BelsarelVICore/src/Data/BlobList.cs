/*
 * Filters and reshapes a working list of blobs in place: each Check method replaces Blobs with the
 * blobs that pass, and the rectangle methods rewrite each blob's Rect. The constructor copies the
 * list, so removals never touch the caller's list, but the blob objects are shared, and their
 * Rect, Area and Centroid are changed. Calls can follow one another in any order, and each one
 * sees the result of the previous call.
 */
using System.Drawing;

namespace Belsarel.VI.Core.Data;

/// <summary>
/// ブロブの一覧と、その絞り込み・矩形の加工
/// </summary>
public class BlobList
{
    /// <summary>ブロブ</summary>
    public IList<IBlob> Blobs { get; private set; }

    public BlobList(IList<IBlob> blobs)
    {
        Blobs = blobs?.ToList() ?? throw new ArgumentNullException(nameof(blobs));
    }

    #region Check

    /// <summary>最大値が最小値より小さいときは上限なし</summary>
    private static bool InRange(double value, double min, double max) => value >= min && (max < min || value <= max);

    /// <summary>
    /// Example for InRange: min 10 and max 50 keeps values from 10 to 50 inclusive, while min 10
    /// and max 5 keeps any value of 10 or more.
    /// </summary>
    private void Keep(Func<IBlob, bool> predicate) => Blobs = Blobs.Where(predicate).ToList();

    /// <summary>面積で絞り込む</summary>
    public void CheckArea(int minArea, int maxArea) => Keep(b => InRange(b.Area, minArea, maxArea));

    /// <summary>幅で絞り込む</summary>
    public void CheckWidth(int minSizeX, int maxSizeX) => Keep(b => InRange(b.Width, minSizeX, maxSizeX));

    /// <summary>高さで絞り込む</summary>
    public void CheckHeight(int minSizeY, int maxSizeY) => Keep(b => InRange(b.Height, minSizeY, maxSizeY));

    /// <summary>幅と高さの両方で絞り込む</summary>
    public void CheckSize(int minSize, int maxSize) => Keep(b => InRange(b.Width, minSize, maxSize) && InRange(b.Height, minSize, maxSize));

    /// <summary>幅か高さが0以下になったものを除く</summary>
    public void CheckSize() => Keep(b => b.Width > 0 && b.Height > 0);

    /// <summary>矩形を指定の領域に切り詰め、領域外になったものを除く</summary>
    public void CheckRect(Rectangle rect)
    {
        // Intersect returns an empty rectangle for a blob lying wholly outside rect, and CheckSize
        // then drops it; Area and Centroid are not adjusted.
        foreach (var blob in Blobs) blob.Rect = Rectangle.Intersect(blob.Rect, rect);
        CheckSize();
    }

    #endregion

    #region Rectangle

    /// <summary>中心（<paramref name="centroid"/>なら重心）を保ったまま矩形を指定の大きさにする</summary>
    public void FixedSize(int width, int height, bool centroid)
    {
        foreach (var blob in Blobs)
        {
            var (cx, cy) = Center(blob, centroid);
            // Example: width 10 with a centre x of 25.3 gives a left edge of Round(20.3) = 20.
            // Math.Round rounds halves to even, so 20.5 also gives 20.
            blob.Rect = new Rectangle((int)Math.Round(cx - width / 2.0), (int)Math.Round(cy - height / 2.0), width, height);
        }
    }

    /// <summary>中心（<paramref name="centroid"/>なら重心）を保ったまま矩形の幅と高さに倍率を掛ける</summary>
    public void MultiplySizeRate(float width, float height, bool centroid)
    {
        foreach (var blob in Blobs)
        {
            var (cx, cy) = Center(blob, centroid);
            // The cast truncates, so a width of 7 with a rate of 1.5 gives 10.5, which becomes 10.
            var w = (int)(blob.Width * width);
            var h = (int)(blob.Height * height);
            blob.Rect = new Rectangle((int)Math.Round(cx - w / 2.0), (int)Math.Round(cy - h / 2.0), w, h);
        }
    }

    /// <summary>
    /// The rectangle centre is used when centroid is false or the blob has no Centroid.
    /// </summary>
    private static (double, double) Center(IBlob blob, bool centroid)
        => centroid && blob.Centroid != null ? (blob.Centroid.X, blob.Centroid.Y) : (blob.Rect.X + blob.Width / 2.0, blob.Rect.Y + blob.Height / 2.0);

    /// <summary>
    /// 重なりの面積が小さい方の矩形の<paramref name="overlappingLimit"/>倍を超える組を、外接矩形にまとめる
    /// </summary>
    public void MergeBlobs(double overlappingLimit)
    {
        // After every merge the scan starts again from the first pair, because the grown rectangle
        // may now overlap blobs that were checked earlier; it ends after a full pass that merges
        // nothing.
        var merged = true;
        while (merged)
        {
            merged = false;
            for (var i = 0; i < Blobs.Count && !merged; i++)
            {
                for (var j = i + 1; j < Blobs.Count && !merged; j++)
                {
                    var a = Blobs[i];
                    var b = Blobs[j];
                    var overlap = Rectangle.Intersect(a.Rect, b.Rect);
                    // The areas are multiplied as long so the product cannot overflow int, and
                    // pairs with a zero-size rectangle are skipped so that the ratio never divides
                    // by zero.
                    var smaller = Math.Min((long)a.Width * a.Height, (long)b.Width * b.Height);
                    // Example: a 10x10 box and a 4x4 box that overlap in a 2x4 region give 8 / 16
                    // = 0.5, which merges them when the limit is 0.4.
                    if (overlap.IsEmpty || smaller <= 0 || (double)overlap.Width * overlap.Height / smaller <= overlappingLimit) continue;
                    var area = a.Area + b.Area;
                    // The centroid becomes the area-weighted mean, with a missing centroid counted
                    // as 0; when the total area is 0, a keeps its own centroid.
                    a.Centroid = area == 0 ? a.Centroid : new PointD(
                        ((a.Centroid?.X ?? 0) * a.Area + (b.Centroid?.X ?? 0) * b.Area) / area,
                        ((a.Centroid?.Y ?? 0) * a.Area + (b.Centroid?.Y ?? 0) * b.Area) / area);
                    a.Rect = Rectangle.Union(a.Rect, b.Rect);
                    a.Area = area;
                    // b is removed and a holds the merged result, so each merge shortens the list
                    // by one.
                    Blobs.RemoveAt(j);
                    merged = true;
                }
            }
        }
    }

    /// <summary>矩形を平行移動する</summary>
    public void Shift(int x, int y)
    {
        foreach (var blob in Blobs)
        {
            var rect = blob.Rect;
            // Rectangle is a struct, so Offset changes a copy, which is then written back.
            rect.Offset(x, y);
            blob.Rect = rect;
        }
    }

    /// <summary>矩形の一覧にする</summary>
    public IEnumerable<Rectangle> ToRectangles() => Blobs.Select(b => b.Rect);

    #endregion
}
