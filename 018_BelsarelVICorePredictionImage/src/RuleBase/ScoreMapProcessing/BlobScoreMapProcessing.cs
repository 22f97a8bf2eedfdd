/*
 * Removes connected regions of a score map that fall outside configured size and area limits,
 * writing the result back into the same map. Process gets the connected-component blobs and wraps
 * them in a BlobList. It filters them either by separate width and height ranges or by one size
 * range, and then always by area. It then rebuilds the map from the blobs that are left. Whenever
 * no blobs remain, before or after filtering, the whole map is cleared instead. The image argument
 * is accepted for the shared interface but never read.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

/// <summary>
/// Blob処理クラスです。
/// </summary>
[Serializable]
[DataContract]
public class BlobScoreMapProcessing : IScoreMapProcessing
{
    #region フィールド

    /// <summary>
    /// Chooses which size ranges Process applies: true uses MinSizeX/MaxSizeX for width and
    /// MinSizeY/MaxSizeY for height, false uses the single MinSize/MaxSize range. The
    /// MinArea/MaxArea range applies in both cases.
    /// </summary>
    private bool _IsSeparatelySize;
    private int _MinSize;
    private int _MaxSize;
    private int _MinSizeX;
    private int _MaxSizeX;
    private int _MinSizeY;
    private int _MaxSizeY;
    private int _MinArea;
    private int _MaxArea;

    #endregion フィールド

    #region プロパティ

    /// <summary>
    /// IsSeparatelySizeを取得・設定します。
    /// </summary>
    [DataMember(Name = "isSeparatelySize")]
    public bool IsSeparatelySize
    {
        get => _IsSeparatelySize;
        set => _IsSeparatelySize = value;
    }

    /// <summary>
    /// MinSizeを取得・設定します。
    /// </summary>
    [DataMember(Name = "minSize")]
    public int MinSize
    {
        get => _MinSize;
        set => _MinSize = value;
    }

    /// <summary>
    /// MaxSizeを取得・設定します。
    /// </summary>
    [DataMember(Name = "maxSize")]
    public int MaxSize
    {
        get => _MaxSize;
        set => _MaxSize = value;
    }

    /// <summary>
    /// MinSizeXを取得・設定します。
    /// </summary>
    [DataMember(Name = "minSizeX")]
    public int MinSizeX
    {
        get => _MinSizeX;
        set => _MinSizeX = value;
    }

    /// <summary>
    /// MaxSizeXを取得・設定します。
    /// </summary>
    [DataMember(Name = "maxSizeX")]
    public int MaxSizeX
    {
        get => _MaxSizeX;
        set => _MaxSizeX = value;
    }

    /// <summary>
    /// MinSizeYを取得・設定します。
    /// </summary>
    [DataMember(Name = "minSizeY")]
    public int MinSizeY
    {
        get => _MinSizeY;
        set => _MinSizeY = value;
    }

    /// <summary>
    /// MaxSizeYを取得・設定します。
    /// </summary>
    [DataMember(Name = "maxSizeY")]
    public int MaxSizeY
    {
        get => _MaxSizeY;
        set => _MaxSizeY = value;
    }

    /// <summary>
    /// MinAreaを取得・設定します。
    /// </summary>
    [DataMember(Name = "minArea")]
    public int MinArea
    {
        get => _MinArea;
        set => _MinArea = value;
    }

    /// <summary>
    /// MaxAreaを取得・設定します。
    /// </summary>
    [DataMember(Name = "maxArea")]
    public int MaxArea
    {
        get => _MaxArea;
        set => _MaxArea = value;
    }

    #endregion プロパティ

    #region コンストラクタ

    /// <summary>
    /// <see cref="BlobScoreMapProcessing"/>クラスの新しいインスタンスを作成します。
    /// </summary>
    /// <param name="isSeparatelySize">縦横サイズを分けるか</param>
    /// <param name="minSize">Blob化を行う最小サイズの下限</param>
    /// <param name="maxSize">Blob化を行う最小サイズの上限</param>
    /// <param name="minSizeX">Blob化を行う横幅の下限</param>
    /// <param name="maxSizeX">Blob化を行う横幅の上限</param>
    /// <param name="minSizeY">Blob化を行う縦幅の下限</param>
    /// <param name="maxSizeY">Blob化を行う縦幅の上限</param>
    /// <param name="minArea">Blob化を行う面積の下限</param>
    /// <param name="maxArea">Blob化を行う面積の上限</param>
    public BlobScoreMapProcessing(bool isSeparatelySize, int minSize, int maxSize, int minSizeX, int maxSizeX, int minSizeY, int maxSizeY, int minArea, int maxArea)
    {
        _IsSeparatelySize = isSeparatelySize;
        _MinSize = minSize;
        _MaxSize = maxSize;
        _MinSizeX = minSizeX;
        _MaxSizeX = maxSizeX;
        _MinSizeY = minSizeY;
        _MaxSizeY = maxSizeY;
        _MinArea = minArea;
        _MaxArea = maxArea;
    }

    #endregion コンストラクタ

    #region IImageProcessing メンバ

    /// <summary>
    /// スコアマップを処理します。
    /// </summary>
    /// <param name="scoreMap">スコアマップ</param>
    /// <param name="image">画像</param>
    public void Process(IImage scoreMap, IImage image = null)
    {
        if (scoreMap == null)
            throw new ArgumentNullException(nameof(scoreMap));

        try
        {
            // Blobs are taken from the score map with 0.5 as the argument, before any of the map's
            // pixels are cleared or merged below.
            var blobs = scoreMap.GetConnectedComponetBlobs(0.5);
            // An empty blob set skips all filtering. The same clearing threshold used at the end
            // is applied, and the method returns early.
            if (!blobs.Any())
            {
                // 処理対象が無いので全排除
                scoreMap.Threshold(1.1, false);
                return;
            }

            // The Check calls below narrow this list's Blobs collection, which is read again once
            // every filter has run.
            var blobList = new BlobList(blobs);

            // Only one of the two size filters runs. For example, with IsSeparatelySize true, a
            // blob must satisfy both the X range and the Y range, and MinSize/MaxSize are ignored.
            // With it false, only MinSize/MaxSize are checked.
            if (_IsSeparatelySize)
            {
                // 横幅・縦幅によるフィルタリング
                blobList.CheckWidth(MinSizeX, MaxSizeX);
                blobList.CheckHeight(MinSizeY, MaxSizeY);
            }
            else
            {
                // サイズによるフィルタリング
                blobList.CheckSize(MinSize, MaxSize);
            }

            // 面積によるフィルタリング
            blobList.CheckArea(MinArea, MaxArea);

            // If every blob was rejected, the map is cleared exactly as when no blobs were found.
            if (!blobList.Blobs.Any())
            {
                // チェック対象が無いので全排除
                scoreMap.Threshold(1.1, false);
                return;
            }

            // The blob image is created from the surviving blobs before the map is cleared. The
            // using block disposes it after it has been merged back.
            using (var blobImage = scoreMap.GetBlobsImage(blobList.Blobs))
            {
                // Clearing the map and then OR-ing the blob image into it leaves only the pixels
                // of blobs that passed every filter.
                scoreMap.Threshold(1.1, false);
                scoreMap.BitwiseOR(blobImage);
            }
        }
        catch (Exception e)
        {
            // The error is logged and rethrown with a bare throw, so callers still receive the
            // original exception and stack trace.
            LogManager.Logger.Error("Blob化処理でエラーが発生しました。", e);
            throw;
        }
    }

    #endregion IImageProcessing メンバ
}
