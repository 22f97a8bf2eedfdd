/*
 * Names the five kinds of image predictor the engine distinguishes.
 */
namespace Belsarel.VI.Core.Engine
{
    public enum ImagePredictorType
    {
        Classification,
        Segmentation,
        Detection,
        TextDetection,
        AnomalyDetector,
    }
}
