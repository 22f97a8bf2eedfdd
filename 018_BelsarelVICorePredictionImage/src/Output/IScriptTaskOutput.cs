namespace Belsarel.VI.Core.Prediction.Image.Output;

/// <summary>
/// Result of a script task.
/// </summary>
public interface IScriptTaskOutput : ITaskOutput
{
}
