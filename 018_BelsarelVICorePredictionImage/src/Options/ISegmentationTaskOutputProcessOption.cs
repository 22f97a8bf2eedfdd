/*
 * Segmentation task options: the targeted class names plus a string-keyed dictionary of per-class
 * segmentation settings.
 */
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Options;

public interface ISegmentationTaskOutputProcessOption : ITaskOutputProcessOption
{
    IReadOnlyList<string> TargetClassNames { get; }

    IReadOnlyDictionary<string, ISegmentationClassOutputProcessOption> Classes { get; }
}
