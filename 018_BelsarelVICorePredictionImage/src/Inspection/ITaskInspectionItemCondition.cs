/*
 * Single test of an inspection item, with an Id and a LogicalOperator; Evaluate turns a task
 * output into a condition output carrying a boolean Result.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.Output;

namespace Belsarel.VI.Core.Prediction.Image.Inspection;

public interface ITaskInspectionItemCondition
{
    int Id { get; set; }

    LogicalOperator LogicalOperator { get; set; }

    ITaskInspectionItemConditionOutput Evaluate(ITaskOutput taskOutput);
}
