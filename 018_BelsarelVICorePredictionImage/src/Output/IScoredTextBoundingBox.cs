/*
 * Scored bounding box that also carries two strings, Text and OriginalText.
 */
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface IScoredTextBoundingBox : IScoredBoundingBox, IBoundingBox
{
    string Text { get; }
    string OriginalText { get; }
}
