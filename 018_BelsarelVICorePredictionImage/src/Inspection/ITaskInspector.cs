/*
 * Top-level inspection of a task output: it holds an ordered list of items, reordered through up
 * and down moves, plus a default result string, and Evaluate yields an ITaskInspectionOutput with
 * filePath optional and null by default.
 */
using Belsarel.VI.Core.Prediction.Image.Output;
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Inspection;

public interface ITaskInspector
{
    /// <summary>
    /// Nullable, so besides true and false it has an unset state that callers must handle.
    /// </summary>
    bool? IsEnabled { get; set; }

    string DefaultResult { get; set; }

    IReadOnlyList<ITaskInspectionItem> Items { get; }

    ITaskInspectionOutput Evaluate(ITaskOutput taskOutput, string filePath = null);

    void AppendItem(ITaskInspectionItem item);

    void RemoveItem(ITaskInspectionItem item);

    void UpItem(ITaskInspectionItem item);

    void DownItem(ITaskInspectionItem item);
}
