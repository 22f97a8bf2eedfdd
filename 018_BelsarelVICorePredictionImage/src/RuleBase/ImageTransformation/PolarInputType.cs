/*
 * Polar input modes: Manual (0) or Auto (1).
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation;

public enum PolarInputType
{
    Manual,
    Auto,
}
