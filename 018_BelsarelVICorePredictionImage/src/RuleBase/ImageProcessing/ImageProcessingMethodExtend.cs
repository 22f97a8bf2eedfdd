/*
 * Maps each image processing method to the category it belongs to: the 23 methods listed fall into
 * 11 categories, and several methods can share one. For example, Gaussian, Median, Mean and
 * Bilateral all yield BlurFilter. Any value without a case, such as a newly added method, throws
 * NotImplementedException carrying its name. So every new ImageProcessingMethod member needs a
 * case here before GetCategoryType is called with it.
 */
using System;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    /// <summary>
    /// 画像処理方式の拡張メソッドクラス
    /// </summary>
    public static class ImageProcessingMethodExtend
    {
        /// <summary>
        /// 指定の画像処理方式が属するカテゴリを取得する
        /// </summary>
        /// <param name="imageProcessingMethod">画像処理方式</param>
        /// <returns>画像処理方式が属するカテゴリ</returns>
        public static ImageProcessingCategoryType GetCategoryType(this ImageProcessingMethod imageProcessingMethod)
        {
            switch (imageProcessingMethod)
            {
                // Input has a category of its own; the processing list skips Input steps, so they
                // never run an image operation.
                case ImageProcessingMethod.Input:
                    return ImageProcessingCategoryType.Input;
                case ImageProcessingMethod.Gaussian:
                case ImageProcessingMethod.Median:
                case ImageProcessingMethod.Mean:
                case ImageProcessingMethod.Bilateral:
                    return ImageProcessingCategoryType.BlurFilter;
                case ImageProcessingMethod.Sharpness:
                    return ImageProcessingCategoryType.EmphasisFilter;
                case ImageProcessingMethod.ContrastSmoothing:
                case ImageProcessingMethod.BrightnessAndContrast:
                    return ImageProcessingCategoryType.ContrastAndBrightness;
                case ImageProcessingMethod.Binarization:
                case ImageProcessingMethod.BinarizationAdaptive:
                // Grayscale is grouped with the two binarization methods under BlackAndWhite, not
                // with any filter category.
                case ImageProcessingMethod.Grayscale:
                    return ImageProcessingCategoryType.BlackAndWhite;
                case ImageProcessingMethod.Sobel:
                case ImageProcessingMethod.Laplacian:
                case ImageProcessingMethod.Prewitt:
                    return ImageProcessingCategoryType.EdgeExtraction;
                case ImageProcessingMethod.Resize:
                    return ImageProcessingCategoryType.Size;
                // Gamma and ToneCurve both map to BrightnessCorrection, which is separate from
                // ContrastAndBrightness, the category of ContrastSmoothing and
                // BrightnessAndContrast.
                case ImageProcessingMethod.Gamma:
                case ImageProcessingMethod.ToneCurve:
                    return ImageProcessingCategoryType.BrightnessCorrection;
                case ImageProcessingMethod.Dilate:
                case ImageProcessingMethod.Erode:
                    return ImageProcessingCategoryType.DilationAndErosion;
                case ImageProcessingMethod.Opening:
                case ImageProcessingMethod.Closing:
                    return ImageProcessingCategoryType.NoiseRemoval;
                case ImageProcessingMethod.Blob:
                case ImageProcessingMethod.Fill:
                    return ImageProcessingCategoryType.RegionAnalysis;
                default:
                    throw new NotImplementedException("Unknown ImageProcessingMethod: " + imageProcessingMethod.ToString());
            }
        }
    }
}
