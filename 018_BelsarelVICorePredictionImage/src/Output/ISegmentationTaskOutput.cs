/*
 * Segmentation task output: per-region results, an overall Width and Height, read-only merged
 * per-class outputs, and a settable list of image ids for the merged outputs.
 */
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface ISegmentationTaskOutput : ITaskOutput
{
    IList<ISegmentationRegionOutput> Regions { get; }

    int Width { get; }

    int Height { get; }

    IReadOnlyList<ISegmentationClassOutput> MergedOutputs { get; }

    IReadOnlyList<string> MergedOutputImageIds { get; set; }
}
