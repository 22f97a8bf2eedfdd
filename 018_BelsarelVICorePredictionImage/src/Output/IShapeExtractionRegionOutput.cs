/*
 * Shape extraction region exposing concrete Lists of blobs and contour outputs, so callers can add
 * to or remove from them directly.
 */
using Belsarel.VI.Core.Data;
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface IShapeExtractionRegionOutput : IRegionOutput
{
    List<IBlob> Blobs { get; }

    List<ContourOutput> ContourOutputs { get; }
}
