/*
 * Detection result for one class: its scored bounding boxes in a mutable list.
 */
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface IDetectionClassOutput : IClassOutput
{
    IList<IScoredBoundingBox> BoundingBoxes { get; }
}
