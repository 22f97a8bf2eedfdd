/*
 * Fills contours in a score map in place, passing the configured area range to FillContours on
 * every Process call. The image argument is not used, and any failure is logged and rethrown.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

/// <summary>
/// 塗り潰し処理クラスです。
/// </summary>
[Serializable]
[DataContract]
public class FillScoreMapProcessing : IScoreMapProcessing
{
    #region フィールド

    /// <summary>
    /// Passed unchanged to FillContours together with _MaxArea, in that order. Neither value is
    /// validated when it is set or used.
    /// </summary>
    private int _MinArea;
    private int _MaxArea;

    #endregion フィールド

    #region プロパティ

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
    /// <see cref="FillScoreMapProcessing"/>クラスの新しいインスタンスを作成します。
    /// </summary>
    /// <param name="minArea">塗り潰しを行う最小面積</param>
    /// <param name="maxArea">塗り潰しを行う最大面積</param>
    public FillScoreMapProcessing(int minArea, int maxArea)
    {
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
            // The score map is modified directly. ScoreMapProcessingDataList gives each step a
            // clone, which is what keeps its input maps untouched.
            scoreMap.FillContours(_MinArea, _MaxArea);
        }
        catch (Exception e)
        {
            // The error is logged and rethrown with its original stack trace.
            LogManager.Logger.Error("塗り潰し処理でエラーが発生しました。", e);
            throw;
        }
    }

    #endregion IImageProcessing メンバ
}
