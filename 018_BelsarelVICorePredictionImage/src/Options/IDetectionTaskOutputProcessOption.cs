/*
 * Detection options for one task: the targeted class names plus a string-keyed dictionary of
 * per-class detection settings.
 */
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Options;

public interface IDetectionTaskOutputProcessOption : ITaskOutputProcessOption
{
    IReadOnlyList<string> TargetClassNames { get; }

    IReadOnlyDictionary<string, IDetectionClassOutputProcessOption> Classes { get; }
}
