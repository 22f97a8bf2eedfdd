using Belsarel.VI.Core.Prediction.Image.Output;

namespace Belsarel.VI.Core.Prediction.Image.Tasks.CodeReader;

/// <summary>
/// Code read by the stitching code reader, with its format when known.
/// </summary>
public interface INamedScoredTextBoundingBox : IScoredTextBoundingBox
{
    CodeFormat? CodeFormat { get; }
}
