/*
 * ROI comparison result for one region, exposing a ComparisonBoundingBox alongside the inherited
 * ROI.
 */
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface IROIComparisonRegionOutput : IRegionOutput
{
    ComparisonBoundingBox ComparisonBoundingBox { get; }
}
