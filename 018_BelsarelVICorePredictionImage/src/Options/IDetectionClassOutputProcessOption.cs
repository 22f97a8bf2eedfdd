/*
 * Per-class detection options; a null Threshold or MinimumSize means that value is unset.
 */
namespace Belsarel.VI.Core.Prediction.Image.Options;

public interface IDetectionClassOutputProcessOption : IClassOutputProcessOption
{
    public double? Threshold { get; }

    public int? MinimumSize { get; }
}
