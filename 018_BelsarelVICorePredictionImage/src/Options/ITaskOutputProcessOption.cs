/*
 * Base of per-task output options, naming the task they belong to.
 */
namespace Belsarel.VI.Core.Prediction.Image.Options;

public interface ITaskOutputProcessOption
{
    string TaskName { get; }
}
