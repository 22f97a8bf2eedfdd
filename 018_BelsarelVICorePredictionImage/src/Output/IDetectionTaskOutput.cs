/*
 * Detection task output: a mutable list of region outputs, each grouping boxes by class.
 */
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface IDetectionTaskOutput : ITaskOutput
{
    IList<IDetectionRegionOutput> Regions { get; }
}
