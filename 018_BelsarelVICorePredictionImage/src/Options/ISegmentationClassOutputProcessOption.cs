/*
 * Per-class segmentation options; every member is nullable or a reference, so an unset value reads
 * as null, and MinimumSize is the only one assignable through this interface.
 */
namespace Belsarel.VI.Core.Prediction.Image.Options;

public interface ISegmentationClassOutputProcessOption : IClassOutputProcessOption
{
    public SegmentationTaskOutputProcessType? Type { get; }

    public IThreshold Threshold { get; }

    public IThresholdLabel ThresholdLabel { get; }

    public int? MinimumTotalArea { get; }

    public int? MinimumSize { get; set; }

    public int? ConnectLineRange { get; }

    public int? ConnectLineAngle { get; }
}
