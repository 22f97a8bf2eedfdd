/*
 * Shape extraction step acting on a ContourList, with no return value.
 */
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;

public interface IShapeExtraction
{
    void Process(ContourList contourList);
}
