/*
 * Alignment methods; None aliases Input, so both are 0 and that is the default.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment;

public enum AlignmentMethod
{
    Input,
    AKAZE,
    ORB,
    SIFT,
    LineFitting,
    None = Input,
}
