/*
 * Kinds of task, marked [Serializable] and numbered implicitly from Segmentation 0 to
 * ROIComparison 14, so inserting a member shifts every later value.
 */
using System;

namespace Belsarel.VI.Core.Prediction.Image.Output;

[Serializable]
public enum TaskType
{
    Segmentation,
    Detection,
    Classification,
    AnomalyDetection,
    TextDetection,
    ImageProcessing,
    ScoreMapProcessing,
    ShapeExtraction,
    Alignment,
    Script,
    LuminanceClassification,
    FixedScript,
    ImageTransformation,
    BarcodeReader,
    ROIComparison,
}
