/*
 * Outcome of one condition: an Id and a boolean Result.
 */
namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface ITaskInspectionItemConditionOutput
{
    int Id { get; }

    bool Result { get; }
}
