/*
 * One switchable rule of a task inspection: it keeps an ordered, read-only view of conditions that
 * is changed only through append, remove and the up and down moves, and Evaluate turns a task
 * output into an item output, falling back on a caller-supplied default result string.
 */
using Belsarel.VI.Core.Prediction.Image.Output;
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Inspection;

public interface ITaskInspectionItem
{
    int Id { get; set; }

    bool IsEnabled { get; set; }

    string MatchedValue { get; set; }

    IReadOnlyList<ITaskInspectionItemCondition> Conditions { get; }

    ITaskInspectionItemOutput Evaluate(ITaskOutput taskOutput, string defaultResult);

    void AppendCondition(ITaskInspectionItemCondition condition);

    void RemoveCondition(ITaskInspectionItemCondition condition);

    void UpCondition(ITaskInspectionItemCondition condition);

    void DownCondition(ITaskInspectionItemCondition condition);
}
