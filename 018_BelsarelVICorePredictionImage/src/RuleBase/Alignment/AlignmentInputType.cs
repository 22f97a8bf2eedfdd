/*
 * Alignment source: the Image (0) or a ScoreMap (1).
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment;

public enum AlignmentInputType
{
    Image,
    ScoreMap,
}
