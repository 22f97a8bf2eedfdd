/*
 * Eight directions listed clockwise starting from Left, numbered 0 to 7.
 */
namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI.Extraction;

public enum Direction
{
    Left,
    TopLeft,
    Top,
    TopRight,
    Right,
    BottomRight,
    Bottom,
    BottomLeft,
}
