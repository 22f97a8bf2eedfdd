/*
 * Applies mean smoothing to a score map in place through Blur, using the configured kernel size.
 * The image argument is not used, and errors are logged and rethrown.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

/// <summary>
/// Mean処理クラスです。
/// </summary>
[Serializable]
[DataContract]
public class MeanScoreMapProcessing : IScoreMapProcessing
{
    #region フィールド

    /// <summary>
    /// Given unchanged to Blur on every Process call; this class does no range checking.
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
    /// <see cref="MeanScoreMapProcessing"/>クラスの新しいインスタンスを作成します。
    /// </summary>
    /// <param name="kernelSize">カーネルサイズ</param>
    public MeanScoreMapProcessing(int kernelSize)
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
            // Mean smoothing maps onto Blur with the single kernel size, and the map is changed in
            // place.
            scoreMap.Blur(KernelSize);
        }
        catch (Exception e)
        {
            // Logged and rethrown unchanged.
            LogManager.Logger.Error("Mean処理でエラーが発生しました。", e);
            throw;
        }
    }

    #endregion IImageProcessing メンバ
}
