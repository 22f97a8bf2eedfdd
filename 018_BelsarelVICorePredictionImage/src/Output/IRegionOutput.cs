/*
 * Base of the region outputs: the bounding box of the region of interest.
 */
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface IRegionOutput
{
    IBoundingBox ROI { get; }
}
