/*
 * Segmentation output processing mode: Default (0) or Linearization (1).
 */
namespace Belsarel.VI.Core.Prediction.Image.Options;

public enum SegmentationTaskOutputProcessType
{
    Default,
    Linearization,
}
