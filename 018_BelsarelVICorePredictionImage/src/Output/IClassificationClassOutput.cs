/*
 * Classification result for one class: a double score plus a score map.
 */
namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface IClassificationClassOutput : IClassOutput
{
    double Score { get; }

    IScoreMap ScoreMap { get; }
}
