/*
 * Processes a score map alongside an optional image, which defaults to null.
 */
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

public interface IScoreMapProcessing
{
    void Process(IImage scoreMap, IImage image = null);
}
