using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

/// <summary>
/// Opening処理クラスです。
/// </summary>
[Serializable]
[DataContract]
public class OpeningScoreMapProcessing : IScoreMapProcessing
{
    #region フィールド

    /// <summary>
    /// Applies a morphological opening to a score map in place with a kernel shape and either one
    /// kernel size or separate X and Y sizes. The constructor overload sets IsSeparateKernels,
    /// which Process reads on each call to pick the Morphology overload. Opening and Closing fall
    /// in a separate category from Dilate and Erode. The image argument is unused, and failures are
    /// logged and rethrown.
    /// </summary>
    private int _KernelSize;
    private KernelShape _KernelShape;
    /// <summary>
    /// True makes Process use KernelSizeX and KernelSizeY; false makes it use KernelSize. Each
    /// constructor leaves the sizes it does not take at 0, so changing this flag alone through its
    /// property passes zeros to Morphology.
    /// </summary>
    private bool _IsSeparateKernels;
    private int _KernelSizeX;
    private int _KernelSizeY;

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
    /// KernelShapeを取得・設定します。
    /// </summary>
    [DataMember(Name = "kernelShape")]
    public KernelShape KernelShape
    {
        get => _KernelShape;
        set => _KernelShape = value;
    }

    /// <summary>
    /// isSeparateKernelsを取得・設定します。
    /// </summary>
    [DataMember(Name = "isSeparateKernels")]
    public bool IsSeparateKernels
    {
        get => _IsSeparateKernels;
        set => _IsSeparateKernels = value;
    }

    /// <summary>
    /// KernelSizeXを取得・設定します。
    /// </summary>
    [DataMember(Name = "kernelSizeX")]
    public int KernelSizeX
    {
        get => _KernelSizeX;
        set => _KernelSizeX = value;
    }

    /// <summary>
    /// KernelSizeYを取得・設定します。
    /// </summary>
    [DataMember(Name = "kernelSizeY")]
    public int KernelSizeY
    {
        get => _KernelSizeY;
        set => _KernelSizeY = value;
    }

    #endregion プロパティ

    #region コンストラクタ

    /// <summary>
    /// <see cref="OpeningScoreMapProcessing"/>クラスの新しいインスタンスを作成します。
    /// </summary>
    /// <param name="kernelSize">カーネルサイズ</param>
    /// <param name="kernelShape">カーネルの形</param>
    public OpeningScoreMapProcessing(int kernelSize, KernelShape kernelShape)
    {
        _KernelSize = kernelSize;
        _KernelShape = kernelShape;
        // Single-size form; the per-axis sizes stay 0.
        _IsSeparateKernels = false;
    }

    /// <summary>
    /// <see cref="OpeningScoreMapProcessing"/>クラスの新しいインスタンスを作成します。
    /// </summary>
    /// <param name="kernelSizeX">X方向のカーネルサイズ</param>
    /// <param name="kernelSizeY">Y方向のカーネルサイズ</param>
    /// <param name="kernelShape">カーネルの形</param>
    public OpeningScoreMapProcessing(int kernelSizeX, int kernelSizeY, KernelShape kernelShape)
    {
        _KernelSizeX = kernelSizeX;
        _KernelSizeY = kernelSizeY;
        _KernelShape = kernelShape;
        // Per-axis form; KernelSize stays 0.
        _IsSeparateKernels = true;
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
            // Both overloads receive the Opening type, the same kernel shape and a trailing true;
            // only the size arguments differ.
            if (IsSeparateKernels)
                scoreMap.Morphology(MorphologyType.Opening, KernelSizeX, KernelSizeY, KernelShape, true);
            else
                scoreMap.Morphology(MorphologyType.Opening, KernelSize, KernelShape, true);
        }
        catch (Exception e)
        {
            // Logged and rethrown with a bare throw so the caller sees the original exception.
            LogManager.Logger.Error("Opening処理でエラーが発生しました。", e);
            throw;
        }
    }

    #endregion IImageProcessing メンバ
}
