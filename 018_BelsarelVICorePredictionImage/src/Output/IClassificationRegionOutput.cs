/*
 * One region's classification results, with per-class outputs in a mutable list.
 */
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface IClassificationRegionOutput : IRegionOutput
{
    IList<IClassificationClassOutput> Classes { get; }
}
