/*
 * Segmentation result for one class, given as its score map.
 */
namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface ISegmentationClassOutput : IClassOutput
{
    IScoreMap ScoreMap { get; }
}
