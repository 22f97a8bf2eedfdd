/*
 * Picks a single ComparisonImageBoundingBox out of a read-only list of candidate boxes, which the
 * caller must supply as the whole candidate set.
 */
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI.Extraction;

public interface IBaseExtraction
{
    ComparisonImageBoundingBox Extract(IReadOnlyList<ComparisonImageBoundingBox> comparisonImageBoundingBoxes);
}
