/*
 * Maps each score-map processing method to the category it belongs to, so methods can be grouped
 * by purpose. Every enum value listed falls in exactly one category. Any other value throws
 * instead of falling back to a default.
 */
using Belsarel.VI.Core.Logging;
using System;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

/// <summary>
/// <see cref="ScoreMapProcessingMethod"/>の拡張メソッドです。
/// </summary>
public static class ScoreMapProcessingMethodExtend
{
    /// <summary>
    /// カテゴリタイプを取得します。
    /// </summary>
    /// <param name="scoreMapProcessingMethod">スコアマップ前処理手法</param>
    /// <returns>カテゴリタイプ</returns>
    public static ScoreMapProcessingCategoryType GetCategoryType(this ScoreMapProcessingMethod scoreMapProcessingMethod)
    {
        // Input is the only method in its own category. Resize is also alone, in Size. Opening and
        // Closing form NoiseRemoval, separate from Dilate and Erode in DilationAndErosion.
        switch (scoreMapProcessingMethod)
        {
        case ScoreMapProcessingMethod.Input:
            return ScoreMapProcessingCategoryType.Input;
        case ScoreMapProcessingMethod.Gaussian:
        case ScoreMapProcessingMethod.Median:
        case ScoreMapProcessingMethod.Mean:
        case ScoreMapProcessingMethod.Bilateral:
            return ScoreMapProcessingCategoryType.BlurFilter;
        case ScoreMapProcessingMethod.Binarization:
        case ScoreMapProcessingMethod.BinarizationAdaptive:
            return ScoreMapProcessingCategoryType.BlackAndWhite;
        case ScoreMapProcessingMethod.Sobel:
        case ScoreMapProcessingMethod.Laplacian:
        case ScoreMapProcessingMethod.Prewitt:
            return ScoreMapProcessingCategoryType.EdgeExtraction;
        case ScoreMapProcessingMethod.Resize:
            return ScoreMapProcessingCategoryType.Size;
        case ScoreMapProcessingMethod.Dilate:
        case ScoreMapProcessingMethod.Erode:
            return ScoreMapProcessingCategoryType.DilationAndErosion;
        case ScoreMapProcessingMethod.Opening:
        case ScoreMapProcessingMethod.Closing:
            return ScoreMapProcessingCategoryType.NoiseRemoval;
        case ScoreMapProcessingMethod.WaterShed:
        case ScoreMapProcessingMethod.Blob:
        case ScoreMapProcessingMethod.Fill:
            return ScoreMapProcessingCategoryType.RegionAnalysis;
        default:
            // The message is the parameter name joined directly to the value's text, with no
            // separator.
            throw new NotImplementedException(nameof(scoreMapProcessingMethod) + scoreMapProcessingMethod.ToString());
        }
    }
}
