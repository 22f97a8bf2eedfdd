/*
 * Bounding box that also carries a Text string.
 */
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface ITextBoundingBox : IBoundingBox
{
    string Text { get; }
}
