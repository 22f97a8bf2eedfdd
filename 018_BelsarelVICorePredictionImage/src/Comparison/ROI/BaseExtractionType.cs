/*
 * Chooses between the Direction (0) and Value (1) kinds of base extraction.
 */
namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI;

public enum BaseExtractionType
{
    Direction,
    Value,
}
