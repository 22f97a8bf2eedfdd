/*
 * Outcome of a whole inspection: the ITaskInspector it refers to, a string TotalResult, and a
 * read-only list of item outputs.
 */
using Belsarel.VI.Core.Prediction.Image.Inspection;
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface ITaskInspectionOutput
{
    ITaskInspector TaskInspector { get; }

    string TotalResult { get; }

    IReadOnlyList<ITaskInspectionItemOutput> ItemOutputs { get; }
}
