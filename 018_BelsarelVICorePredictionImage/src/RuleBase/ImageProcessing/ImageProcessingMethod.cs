/*
 * Image processing methods with Input at 0; names shared with ScoreMapProcessingMethod differ in
 * number, so Sobel is 12 here but 5 there.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;

public enum ImageProcessingMethod
{
    Input,
    Gaussian,
    Median,
    Mean,
    Bilateral,
    Sharpness,
    ContrastSmoothing,
    Binarization,
    BinarizationAdaptive,
    Resize,
    Grayscale,
    Gamma,
    Sobel,
    Laplacian,
    Prewitt,
    Dilate,
    Erode,
    Opening,
    Closing,
    Blob,
    Fill,
    BrightnessAndContrast,
    ToneCurve,
}
