/*
 * ROI comparison task output: a mutable list of region outputs plus an overall Width and Height.
 */
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface IROIComparisonTaskOutput : ITaskOutput
{
    IList<IROIComparisonRegionOutput> Regions { get; }

    int Width { get; }

    int Height { get; }
}
