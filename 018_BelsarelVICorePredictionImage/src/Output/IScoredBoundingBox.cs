/*
 * Bounding box that also carries a double Score.
 */
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface IScoredBoundingBox : IBoundingBox
{
    double Score { get; }
}
