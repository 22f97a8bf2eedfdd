/*
 * Picks one bounding box from a list of comparison boxes according to where it sits toward a
 * compass direction. The Direction property, set at construction and serialized under the name
 * "direction", chooses the rule inside Extract. Only enabled boxes are considered. For the four
 * straight directions the first box lying on the outermost edge wins. For the four diagonals the
 * winner is the box whose matching corner lies nearest to the corner formed by the extremes of all
 * enabled boxes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI.Extraction
{
    [Serializable, DataContract]
    public class DirectionBaseExtraction : BaseExtraction
    {
        #region Properties
        [DataMember(Name = "direction")]
        public Direction Direction { get; set; }
        #endregion
        #region Constructor
        /// <summary>
        /// 指定した方向で推論対象情報を抽出するオブジェクトを作成する
        /// </summary>
        /// <param name="direction">抽出する方向</param>
        public DirectionBaseExtraction(Direction direction)
            : base(BaseExtractionType.Direction)
        {
            Direction = direction;
        }
        #endregion
        #region Method
        /// <summary>
        /// Throws for null or empty input, returns null when no box is enabled, and otherwise
        /// returns one of the given boxes.
        /// </summary>
        public override ComparisonImageBoundingBox Extract(IReadOnlyList<ComparisonImageBoundingBox> comparisonImageBoundingBoxes)
        {
            // An empty list also raises ArgumentNullException, so callers cannot tell it apart
            // from null by exception type.
            if (comparisonImageBoundingBoxes == null || !comparisonImageBoundingBoxes.Any())
                throw new ArgumentNullException(nameof(comparisonImageBoundingBoxes));
            // Disabled boxes are dropped before any minimum or maximum is taken, so they never
            // shift the reference edges or corners.
            var enabled = comparisonImageBoundingBoxes.Where(x => x.IsEnabled).ToList();
            if (!enabled.Any())
                return null;
            switch (Direction)
            {
                case Direction.Left:
                    {
                        var minX = enabled.Min(x => x.BoundingBox.X);
                        // When several boxes share the smallest X, First returns the earliest one
                        // in list order.
                        return enabled.First(x => x.BoundingBox.X == minX);
                    }
                case Direction.TopLeft:
                    {
                        // The reference corner (minX, minY) may belong to no single box. For
                        // example, boxes at (0,10) and (5,0) give corner (0,0), with squared
                        // distances 100 and 25, so the second box is returned.
                        var minX = enabled.Min(x => x.BoundingBox.X);
                        var minY = enabled.Min(x => x.BoundingBox.Y);

                        ComparisonImageBoundingBox result = null;
                        // Squared distances are compared directly, since leaving out the square
                        // root does not change which box is nearest. The strict less-than keeps
                        // the earliest box when distances tie.
                        var distancePow2 = double.MaxValue;
                        foreach (var r in enabled)
                        {
                            var xdiff = r.BoundingBox.X - minX;
                            var ydiff = r.BoundingBox.Y - minY;
                            var temp = xdiff * xdiff + ydiff * ydiff;
                            if (temp < distancePow2)
                            {
                                distancePow2 = temp;
                                result = r;
                            }
                        }

                        return result;
                    }
                case Direction.Top:
                    {
                        var minY = enabled.Min(x => x.BoundingBox.Y);
                        return enabled.First(x => x.BoundingBox.Y == minY);
                    }
                case Direction.TopRight:
                    {
                        // For the top-right rule the x reference is the largest right edge rather
                        // than the largest X, so box widths count. The y reference is still the
                        // smallest Y.
                        var maxRight = enabled.Max(x => x.BoundingBox.Rect.Right);
                        var minY = enabled.Min(x => x.BoundingBox.Y);

                        ComparisonImageBoundingBox result = null;
                        var distancePow2 = double.MaxValue;
                        foreach (var r in enabled)
                        {
                            // xdiff is zero or negative here, and squaring it makes the sign
                            // irrelevant.
                            var xdiff = r.BoundingBox.Rect.Right - maxRight;
                            var ydiff = r.BoundingBox.Y - minY;
                            var temp = xdiff * xdiff + ydiff * ydiff;
                            if (temp < distancePow2)
                            {
                                distancePow2 = temp;
                                result = r;
                            }
                        }

                        return result;
                    }
                case Direction.Right:
                    {
                        var maxRight = enabled.Max(x => x.BoundingBox.Rect.Right);
                        // Right compares right edges (Rect.Right), so a wide box starting further
                        // left can still win.
                        return enabled.First(x => x.BoundingBox.Rect.Right == maxRight);
                    }
                case Direction.BottomRight:
                    {
                        var maxRight = enabled.Max(x => x.BoundingBox.Rect.Right);
                        // The reference corner is (largest right edge, largest bottom edge),
                        // measured against each box's own bottom-right corner.
                        var maxBottom = enabled.Max(x => x.BoundingBox.Rect.Bottom);

                        ComparisonImageBoundingBox result = null;
                        var distancePow2 = double.MaxValue;
                        foreach (var r in enabled)
                        {
                            var xdiff = r.BoundingBox.Rect.Right - maxRight;
                            var ydiff = r.BoundingBox.Rect.Bottom - maxBottom;
                            var temp = xdiff * xdiff + ydiff * ydiff;
                            if (temp < distancePow2)
                            {
                                distancePow2 = temp;
                                result = r;
                            }
                        }

                        return result;
                    }
                case Direction.Bottom:
                    {
                        var maxBottom = enabled.Max(x => x.BoundingBox.Rect.Bottom);
                        // Ties on the bottom edge go to the earliest box in list order.
                        return enabled.First(x => x.BoundingBox.Rect.Bottom == maxBottom);
                    }
                case Direction.BottomLeft:
                    {
                        // Mixes the left edge X with the bottom edge, so each box is measured from
                        // its bottom-left corner.
                        var minX = enabled.Min(x => x.BoundingBox.X);
                        var maxBottom = enabled.Max(x => x.BoundingBox.Rect.Bottom);

                        ComparisonImageBoundingBox result = null;
                        var distancePow2 = double.MaxValue;
                        foreach (var r in enabled)
                        {
                            var xdiff = r.BoundingBox.X - minX;
                            var ydiff = r.BoundingBox.Rect.Bottom - maxBottom;
                            var temp = xdiff * xdiff + ydiff * ydiff;
                            if (temp < distancePow2)
                            {
                                distancePow2 = temp;
                                result = r;
                            }
                        }

                        return result;
                    }
            }

            // Reached only for a Direction value that matches no case above. The exception message
            // carries that value's name.
            throw new ArgumentOutOfRangeException(Direction.ToString());
        }
        #endregion
    }
}
