/*
 * Runs a Prewitt filter on a score map in place. It has no settings, so the data contract carries
 * no members, and errors are logged and rethrown.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

/// <summary>
/// Prewitt処理クラスです。
/// </summary>
[Serializable]
[DataContract]
public class PrewittScoreMapProcessing : IScoreMapProcessing
{
    /// <summary>
    /// <see cref="PrewittScoreMapProcessing"/>クラスの新しいインスタンスを作成します。
    /// </summary>
    public PrewittScoreMapProcessing()
    {
    }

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
            // Unlike the other filters, this call takes no size argument. The map is changed
            // directly.
            scoreMap.PrewittFilter();
        }
        catch (Exception e)
        {
            LogManager.Logger.Error("Prewitt処理でエラーが発生しました。", e);
            throw;
        }
    }

    #endregion IImageProcessing メンバ
}
