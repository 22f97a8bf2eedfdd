/*
 * Applies a median filter to a score map in place with the configured kernel size. The image
 * argument is ignored, and any failure is logged and rethrown.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

/// <summary>
/// Median処理クラスです。
/// </summary>
[Serializable]
[DataContract]
public class MedianScoreMapProcessing : IScoreMapProcessing
{
    #region フィールド

    /// <summary>
    /// Handed unchanged to MedianFilter on each Process call; no validation happens here.
    /// </summary>
    private int _KernelSize;

    #endregion フィールド

    #region プロパティ

    /// <summary>
    /// KernelSizeを取得・設定します。
    /// </summary>
    [DataMember(Name = "kernelSize")]
    public int KernelSize
    {
        get => _KernelSize;
        set => _KernelSize = value;
    }

    #endregion プロパティ

    #region コンストラクタ

    /// <summary>
    /// <see cref="MedianScoreMapProcessing"/>クラスの新しいインスタンスを作成します。
    /// </summary>
    /// <param name="kernelSize">カーネルサイズ</param>
    public MedianScoreMapProcessing(int kernelSize)
    {
        _KernelSize = kernelSize;
    }

    #endregion コンストラクタ

    #region IImageProcessing メンバ

    /// <summary>
    /// スコアマップを処理します。
    /// </summary>
    /// <param name="scoreMap">スコアマップ</param>
    public void Process(IImage scoreMap, IImage image = null)
    {
        if (scoreMap == null)
            throw new ArgumentNullException(nameof(scoreMap));

        try
        {
            // Filters the given map itself, so steps that run later in the chain see the
            // median-filtered values.
            scoreMap.MedianFilter(KernelSize);
        }
        catch (Exception e)
        {
            // Logged and rethrown with the original stack trace.
            LogManager.Logger.Error("Median処理でエラーが発生しました。", e);
            throw;
        }
    }

    #endregion IImageProcessing メンバ
}
