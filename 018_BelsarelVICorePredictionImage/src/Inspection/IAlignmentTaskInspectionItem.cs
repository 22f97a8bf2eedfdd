/*
 * Inspection item that pairs an expected Count with the ComparisonOperator applied to it.
 */
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Inspection;

public interface IAlignmentTaskInspectionItem : ITaskInspectionItem
{
    int Count { get; }

    ComparisonOperator CountOperator { get; }
}
