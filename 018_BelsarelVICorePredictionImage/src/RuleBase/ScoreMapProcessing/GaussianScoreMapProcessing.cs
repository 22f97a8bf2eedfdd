/*
 * Smooths a score map in place with a Gaussian filter, using the configured kernel size and sigma.
 * The image argument is ignored, and errors are logged and rethrown.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

/// <summary>
/// Gaussian処理クラスです。
/// </summary>
[Serializable]
[DataContract]
public class GaussianScoreMapProcessing : IScoreMapProcessing
{
    #region フィールド

    private int _KernelSize;
    /// <summary>
    /// Passed straight to GaussianFilter as the second argument alongside KernelSize; no range
    /// check is made here.
    /// </summary>
    private double _Sigma;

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
    
    /// <summary>
    /// Sigmaを取得・設定します。
    /// </summary>
    [DataMember(Name = "sigma")]
    public double Sigma
    {
        get => _Sigma;
        set => _Sigma = value;
    }

    #endregion プロパティ

    #region コンストラクタ

    /// <summary>
    /// <see cref="GaussianScoreMapProcessing"/>クラスの新しいインスタンスを作成します。
    /// </summary>
    /// <param name="kernelSize">カーネルサイズ</param>
    /// <param name="sigma">シグマ</param>
    public GaussianScoreMapProcessing(int kernelSize, double sigma)
    {
        _KernelSize = kernelSize;
        _Sigma = sigma;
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
            // The filter works on the given score map itself, so the change is visible to every
            // later step that receives the same instance.
            scoreMap.GaussianFilter(KernelSize, Sigma);
        }
        catch (Exception e)
        {
            // Logged and rethrown with a bare throw, so the original exception and stack trace are
            // preserved.
            LogManager.Logger.Error("Gaussian処理でエラーが発生しました。", e);
            throw;
        }
    }

    #endregion IImageProcessing メンバ
}
