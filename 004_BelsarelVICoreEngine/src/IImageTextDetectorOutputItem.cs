/*
 * Read-only shape of one detected text item, giving its text, region and score.
 */
namespace Belsarel.VI.Core.Engine
{
    public interface IImageTextDetectorOutputItem
    {
        string Text { get; }
        string OriginalText { get; }
        Data.IBoundingBox ROI { get; }
        double Score { get; }
    }
}
