/*
 * Common task output: a fixed name, a settable parent task name, child task names, the TaskType,
 * the inspection output, start and end times, and a parameterless Revaluate.
 */
using System;
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface ITaskOutput
{
    string Name { get; }

    /// <summary>
    /// Unlike Name, this has a setter, so a task's parent can be assigned after the output exists.
    /// </summary>
    string ParentTaskName { get; set; }

    IEnumerable<string> ChildTaskNames { get; }

    TaskType TaskType { get; }

    ITaskInspectionOutput InspectionOutput { get; }

    public DateTime StartTime { get; }

    public DateTime EndTime { get; }

    public void Revaluate();
}
