/*
 * Score map methods with Input at 0; WaterShed has no counterpart in ImageProcessingMethod, and
 * Sobel is 5 here against 12 there.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

public enum ScoreMapProcessingMethod
{
    Input,
    Gaussian,
    Median,
    Mean,
    Bilateral,
    Sobel,
    Laplacian,
    Prewitt,
    Dilate,
    Erode,
    Opening,
    Closing,
    Binarization,
    BinarizationAdaptive,
    WaterShed,
    Blob,
    Fill,
    Resize,
}
