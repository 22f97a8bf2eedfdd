/*
 * Text detection region listing its scored text boxes in a mutable list.
 */
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface ITextDetectionRegionOutput : IRegionOutput
{
    IList<IScoredTextBoundingBox> Items { get; }
}
