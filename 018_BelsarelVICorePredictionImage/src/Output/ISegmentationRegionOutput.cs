/*
 * One region's segmentation results, with per-class outputs in a mutable list.
 */
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface ISegmentationRegionOutput : IRegionOutput
{
    IList<ISegmentationClassOutput> Classes { get; }
}
