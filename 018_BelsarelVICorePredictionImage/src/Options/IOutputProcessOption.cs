/*
 * Root output options: the targeted task names plus per-task option objects, each carrying its
 * TaskName.
 */
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Options;

public interface IOutputProcessOption
{
    IReadOnlyList<string> TargetTaskNames { get; }

    IReadOnlyList<ITaskOutputProcessOption> TaskOutputOptions { get; }
}
