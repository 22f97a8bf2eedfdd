/*
 * Shape extraction task output: a mutable list of region outputs with an overall Width and Height.
 */
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface IShapeExtractionTaskOutput : ITaskOutput
{
    IList<IShapeExtractionRegionOutput> Regions { get; }

    int Width { get; }

    int Height { get; }
}
