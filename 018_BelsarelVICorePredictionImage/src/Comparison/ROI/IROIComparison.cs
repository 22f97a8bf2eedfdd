/*
 * Runs a comparison over a box list; with a void return, its effect stays in the list or its own
 * state.
 */
namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI;

public interface IROIComparison
{
    void Process(ComparisonImageBoundingBoxList comparisonImageBoundingBoxList);
}
