/*
 * One region's detection results, grouped into per-class outputs.
 */
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface IDetectionRegionOutput : IRegionOutput
{
    IList<IDetectionClassOutput> Classes { get; }
}
