/*
 * Full prediction result: the input height and width, the task outputs as an ordered read-only
 * list, and start and end times whose difference is the run's duration.
 */
using System;
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface IPredictOutput
{
    int InputHeight { get; }

    int InputWidth { get; }

    IReadOnlyList<ITaskOutput> TaskOutputs { get; }

    public DateTime StartTime { get; }

    public DateTime EndTime { get; }
}
