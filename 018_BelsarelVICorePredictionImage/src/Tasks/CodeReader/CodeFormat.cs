namespace Belsarel.VI.Core.Prediction.Image.Tasks.CodeReader;

/// <summary>
/// Format of a code read by the stitching code reader. The reader that sets it is not part of
/// this tree, so no format is named here.
/// </summary>
public enum CodeFormat
{
}
