/*
 * Statistic that reduces several values to one: Min, Max, Median or Average.
 */
namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI.Extraction;

public enum RepresentativeValue
{
    Min,
    Max,
    Median,
    Average,
}
