/*
 * Outcome of one inspection item: an Id, a string Result, and the read-only outputs of its
 * conditions.
 */
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface ITaskInspectionItemOutput
{
    int Id { get; }

    string Result { get; }

    IReadOnlyList<ITaskInspectionItemConditionOutput> ConditionOutputs { get; }
}
