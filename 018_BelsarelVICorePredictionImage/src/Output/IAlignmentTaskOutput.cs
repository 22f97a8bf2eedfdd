/*
 * Alignment task output, made of a mutable list of region outputs, each with an ROI.
 */
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface IAlignmentTaskOutput : ITaskOutput
{
    IList<IRegionOutput> Regions { get; }
}
