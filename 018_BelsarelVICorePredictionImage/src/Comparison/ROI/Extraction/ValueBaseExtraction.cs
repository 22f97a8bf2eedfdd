/*
 * Picks one representative bounding box from a list of comparison boxes, using a configured
 * measure (brightness, area, width or height) and a configured statistic (min, max, average or
 * median). Extract drops disabled boxes and then dispatches on ComparisonROIValueType. Brightness
 * goes through ExtractByBrightness, which picks one of four brightness helpers by BrightnessType;
 * each helper fills in its statistic on every box before choosing. Area, width and height are read
 * straight from the boxes. Every path chooses in the same way: min and max take the first box
 * holding the extreme value, average takes the box nearest the mean, and median takes the box at
 * index Count / 2 of the sorted list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI.Brightness;

namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI.Extraction
{
    /// <summary>
    /// Both attributes are applied: [Serializable] for binary-style serializers and [DataContract]
    /// so that only the three [DataMember] properties go out under their explicit names.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ValueBaseExtraction : BaseExtraction
    {
        /// <summary>
        /// Chooses which measured quantity Extract ranks the boxes by. A value outside the four
        /// handled cases makes Extract throw ArgumentOutOfRangeException.
        /// </summary>
        [DataMember(Name = "comparisonROIValueType")]
        public ComparisonROIValueType ComparisonROIValueType { get; set; }

        /// <summary>
        /// Chooses which statistic picks the winning box. The same four-way switch is repeated in
        /// every helper, so a new statistic must be added to each of the seven helpers.
        /// </summary>
        [DataMember(Name = "representativeValue")]
        public RepresentativeValue RepresentativeValue { get; set; }

        /// <summary>
        /// Only read when ComparisonROIValueType is Brightness, and then it must be one of the four
        /// handled brightness types. If it is left null, ExtractByBrightness throws.
        /// </summary>
        [DataMember(Name = "brightnessType")]
        public BrightnessType? BrightnessType { get; set; }

        /// <summary>
        /// brightnessType defaults to null, so a caller building a Brightness extraction must pass
        /// it explicitly or Extract will throw.
        /// </summary>
        public ValueBaseExtraction(ComparisonROIValueType comparisonROIValueType, RepresentativeValue representativeValue, BrightnessType? brightnessType = null) : base(BaseExtractionType.Value)
        {
            ComparisonROIValueType = comparisonROIValueType;
            RepresentativeValue = representativeValue;
            BrightnessType = brightnessType;
        }

        /// <summary>
        /// Returns one of the input boxes itself, not a new box. Brightness modes also write
        /// computed brightness values onto the enabled input boxes as a side effect.
        /// </summary>
        public override ComparisonImageBoundingBox Extract(IReadOnlyList<ComparisonImageBoundingBox> comparisonImageBoundingBoxes)
        {
            // A null list and an empty list are both reported as ArgumentNullException, so callers
            // cannot tell the two apart by exception type.
            if (comparisonImageBoundingBoxes == null || !comparisonImageBoundingBoxes.Any()) { throw new ArgumentNullException(nameof(comparisonImageBoundingBoxes)); }

            // Disabled boxes take no part in any statistic. A list made only of disabled boxes is
            // therefore not an error.
            var targets = comparisonImageBoundingBoxes.Where(x => x.IsEnabled).ToList();

            // Returning null here keeps every helper below free of empty-sequence handling. LINQ
            // Min, Max and Average would throw on an empty list, and Count / 2 indexing would
            // fail.
            if (!targets.Any()) { return null; }

            switch (ComparisonROIValueType)
            {
                case ComparisonROIValueType.Brightness:
                    return ExtractByBrightness(targets);
                case ComparisonROIValueType.Area:
                    return ExtractByArea(targets);
                case ComparisonROIValueType.Width:
                    return ExtractByWidth(targets);
                case ComparisonROIValueType.Height:
                    return ExtractByHeight(targets);
                default:
                    throw new ArgumentOutOfRangeException(ComparisonROIValueType.ToString());
            }
        }

        /// <summary>
        /// Ranks boxes by each box's own minimum pixel brightness. The two-phase shape here is
        /// shared by the other three brightness helpers: first make sure every target has the
        /// value, then apply RepresentativeValue to it.
        /// </summary>
        private ComparisonImageBoundingBox ExtractByBrightnessMin(IReadOnlyList<ComparisonImageBoundingBox> targets)
        {
            foreach (var target in targets)
            {
                // A box may arrive without a Brightness object. Creating it here lets the cache
                // check below run on every target.
                if (target.Brightness == null) { target.Brightness = new(); }
                // Works as a per-box cache: a value already set, whether computed by an earlier
                // call or supplied by the caller, is reused and not recomputed from the image.
                if (!target.Brightness.MinValue.HasValue)
                {
                    target.Brightness.MinValue = BrightnessExtractor.Extract(target.Image, Data.BrightnessType.Minimum);
                }
            }

            // Every case reads Brightness.MinValue, which the loop above has just filled, so the
            // loop must stay ahead of this switch.
            switch (RepresentativeValue)
            {
                case RepresentativeValue.Min:
                    {
                        // Min over nullable values skips nulls. Equals on the nullable then
                        // matches the first box, in list order, holding that minimum, so ties go
                        // to the earliest box.
                        var minValue = targets.Min(x => x.Brightness.MinValue);
                        return targets.First(x => x.Brightness.MinValue.Equals(minValue));
                    }
                case RepresentativeValue.Max:
                    {
                        var maxValue = targets.Max(x => x.Brightness.MinValue);
                        return targets.First(x => x.Brightness.MinValue.Equals(maxValue));
                    }
                case RepresentativeValue.Average:
                    {
                        // Chooses the box closest to the mean, not the mean itself. For values 2,
                        // 5 and 9 the mean is about 5.33, the squared distances are about 11.1,
                        // 0.11 and 13.4, and the box with 5 is returned.
                        var averageValue = targets.Average(x => x.Brightness.MinValue);
                        // Starting at double.MaxValue lets the first box with a value replace it
                        // at once.
                        double minDiff = double.MaxValue;
                        ComparisonImageBoundingBox target = null;

                        foreach (var item in targets)
                        {
                            var diff =  item.Brightness.MinValue - averageValue;
                            var sql = diff * diff;
                            // A strict less-than keeps the earliest box when two boxes are equally
                            // close to the mean. A box whose value is null gives a null sql, and
                            // that comparison is false, so such a box is never chosen.
                            if (sql < minDiff) {
                                target = item;
                                minDiff = sql.Value;
                            }
                        }

                        return target;
                    }
                case RepresentativeValue.Median:
                    {
                        // OrderBy is a stable sort, so boxes with equal values keep their input
                        // order.
                        var orderedTargets = targets.OrderBy(x=> x.Brightness.MinValue).ToList();
                        // For an even count this takes the upper of the two middle boxes. For
                        // values 7, 3, 9 and 1, the sorted order is 1, 3, 7, 9 and index 4 / 2 = 2
                        // gives the box with 7.
                        return orderedTargets[orderedTargets.Count / 2];
                    }
                default:
                    throw new ArgumentOutOfRangeException(RepresentativeValue.ToString());
            }
        }

        /// <summary>
        /// Same procedure as ExtractByBrightnessMin, but the boxes are ranked by their cached or
        /// freshly computed maximum brightness (Brightness.MaxValue).
        /// </summary>
        private ComparisonImageBoundingBox ExtractByBrightnessMax(IReadOnlyList<ComparisonImageBoundingBox> targets)
        {
            foreach (var target in targets)
            {
                if (target.Brightness == null) { target.Brightness = new(); }
                if (!target.Brightness.MaxValue.HasValue)
                {
                    target.Brightness.MaxValue = BrightnessExtractor.Extract(target.Image, Data.BrightnessType.Maximum);
                }
            }

            // The statistic is applied across boxes. Min here therefore picks the box whose own
            // maximum brightness is the smallest.
            switch (RepresentativeValue)
            {
                case RepresentativeValue.Min:
                    {
                        var minValue = targets.Min(x => x.Brightness.MaxValue);
                        return targets.First(x => x.Brightness.MaxValue.Equals(minValue));
                    }
                case RepresentativeValue.Max:
                    {
                        var maxValue = targets.Max(x => x.Brightness.MaxValue);
                        return targets.First(x => x.Brightness.MaxValue.Equals(maxValue));
                    }
                case RepresentativeValue.Average:
                    {
                        var averageValue = targets.Average(x => x.Brightness.MaxValue);
                        double minDiff = double.MaxValue;
                        ComparisonImageBoundingBox target = null;

                        foreach (var item in targets)
                        {
                            var diff = item.Brightness.MaxValue - averageValue;
                            var sql = diff * diff;
                            if (sql < minDiff)
                            {
                                target = item;
                                minDiff = sql.Value;
                            }
                        }

                        return target;
                    }
                case RepresentativeValue.Median:
                    {
                        var orderedTargets = targets.OrderBy(x => x.Brightness.MaxValue).ToList();
                        return orderedTargets[orderedTargets.Count / 2];
                    }
                default:
                    throw new ArgumentOutOfRangeException(RepresentativeValue.ToString());
            }
        }

        /// <summary>
        /// Same procedure again, keyed on each box's median brightness, which is cached in
        /// Brightness.MedianValue.
        /// </summary>
        private ComparisonImageBoundingBox ExtractByBrightnessMedian(IReadOnlyList<ComparisonImageBoundingBox> targets)
        {
            foreach (var target in targets)
            {
                if (target.Brightness == null) { target.Brightness = new(); }
                if (!target.Brightness.MedianValue.HasValue)
                {
                    target.Brightness.MedianValue = BrightnessExtractor.Extract(target.Image, Data.BrightnessType.Median);
                }
            }

            // Median in this switch is the median across boxes of per-box medians, taken at index
            // Count / 2 of the sorted list.
            switch (RepresentativeValue)
            {
                case RepresentativeValue.Min:
                    {
                        var minValue = targets.Min(x => x.Brightness.MedianValue);
                        return targets.First(x => x.Brightness.MedianValue.Equals(minValue));
                    }
                case RepresentativeValue.Max:
                    {
                        var maxValue = targets.Max(x => x.Brightness.MedianValue);
                        return targets.First(x => x.Brightness.MedianValue.Equals(maxValue));
                    }
                case RepresentativeValue.Average:
                    {
                        var averageValue = targets.Average(x => x.Brightness.MedianValue);
                        double minDiff = double.MaxValue;
                        ComparisonImageBoundingBox target = null;

                        foreach (var item in targets)
                        {
                            var diff = item.Brightness.MedianValue - averageValue;
                            var sql = diff * diff;
                            if (sql < minDiff)
                            {
                                target = item;
                                minDiff = sql.Value;
                            }
                        }

                        return target;
                    }
                case RepresentativeValue.Median:
                    {
                        var orderedTargets = targets.OrderBy(x => x.Brightness.MedianValue).ToList();
                        return orderedTargets[orderedTargets.Count / 2];
                    }
                default:
                    throw new ArgumentOutOfRangeException(RepresentativeValue.ToString());
            }
        }

        /// <summary>
        /// Same procedure again, keyed on each box's average brightness, which is cached in
        /// Brightness.AverageValue.
        /// </summary>
        private ComparisonImageBoundingBox ExtractByBrightnessAverage(IReadOnlyList<ComparisonImageBoundingBox> targets)
        {
            foreach (var target in targets)
            {
                if (target.Brightness == null) { target.Brightness = new(); }
                if (!target.Brightness.AverageValue.HasValue)
                {
                    target.Brightness.AverageValue = BrightnessExtractor.Extract(target.Image, Data.BrightnessType.Average);
                }
            }

            // Average in this switch picks the box whose own average brightness lies nearest the
            // mean of all boxes' averages.
            switch (RepresentativeValue)
            {
                case RepresentativeValue.Min:
                    {
                        var minValue = targets.Min(x => x.Brightness.AverageValue);
                        return targets.First(x => x.Brightness.AverageValue.Equals(minValue));
                    }
                case RepresentativeValue.Max:
                    {
                        var maxValue = targets.Max(x => x.Brightness.AverageValue);
                        return targets.First(x => x.Brightness.AverageValue.Equals(maxValue));
                    }
                case RepresentativeValue.Average:
                    {
                        var averageValue = targets.Average(x => x.Brightness.AverageValue);
                        double minDiff = double.MaxValue;
                        ComparisonImageBoundingBox target = null;

                        foreach (var item in targets)
                        {
                            var diff = item.Brightness.AverageValue - averageValue;
                            var sql = diff * diff;
                            if (sql < minDiff)
                            {
                                target = item;
                                minDiff = sql.Value;
                            }
                        }

                        return target;
                    }
                case RepresentativeValue.Median:
                    {
                        var orderedTargets = targets.OrderBy(x => x.Brightness.AverageValue).ToList();
                        return orderedTargets[orderedTargets.Count / 2];
                    }
                default:
                    throw new ArgumentOutOfRangeException(RepresentativeValue.ToString());
            }
        }

        /// <summary>
        /// Picks the brightness helper by BrightnessType. Uses type patterns on the nullable
        /// property, so a null BrightnessType matches none of the branches.
        /// </summary>
        private ComparisonImageBoundingBox ExtractByBrightness(IReadOnlyList<ComparisonImageBoundingBox> targets)
        {
            if (BrightnessType is Data.BrightnessType.Minimum)
            {
                return ExtractByBrightnessMin(targets);
            }
            else if (BrightnessType is Data.BrightnessType.Maximum)
            {
                return ExtractByBrightnessMax(targets);
            }
            else if (BrightnessType is Data.BrightnessType.Median)
            {
                return ExtractByBrightnessMedian(targets);
            }
            else if (BrightnessType is Data.BrightnessType.Average)
            {
                return ExtractByBrightnessAverage(targets);
            }

            // Reached when BrightnessType is null or is not one of the four handled values.
            throw new ArgumentOutOfRangeException(RepresentativeValue.ToString());
        }

        /// <summary>
        /// Ranks boxes by Area with no caching step, because Area is read straight off each box.
        /// </summary>
        private ComparisonImageBoundingBox ExtractByArea(IReadOnlyList<ComparisonImageBoundingBox> targets)
        {
            switch (RepresentativeValue)
            {
                case RepresentativeValue.Min:
                    {
                        // Ties on the smallest area resolve to the first such box in list order.
                        var minValue = targets.Min(x => x.Area);
                        return targets.First(x => x.Area.Equals(minValue));
                    }
                case RepresentativeValue.Max:
                    {
                        var maxValue = targets.Max(x => x.Area);
                        return targets.First(x => x.Area.Equals(maxValue));
                    }
                case RepresentativeValue.Average:
                    {
                        // Nearest-to-mean selection, as in the brightness helpers. Here minDiff
                        // takes sql directly, without .Value, because the difference is not
                        // nullable.
                        var averageValue = targets.Average(x => x.Area);
                        double minDiff = double.MaxValue;
                        ComparisonImageBoundingBox target = null;

                        foreach (var item in targets)
                        {
                            var diff = item.Area - averageValue;
                            var sql = diff * diff;
                            if (sql < minDiff)
                            {
                                target = item;
                                minDiff = sql;
                            }
                        }

                        return target;
                    }
                case RepresentativeValue.Median:
                    {
                        // For three boxes with areas 10, 40 and 20, the sorted order is 10, 20, 40
                        // and index 1 returns the box with area 20.
                        var orderedTargets = targets.OrderBy(x => x.Area).ToList();
                        return orderedTargets[orderedTargets.Count / 2];
                    }
                default:
                    throw new ArgumentOutOfRangeException(RepresentativeValue.ToString());
            }
        }

        /// <summary>
        /// Same selection rules as ExtractByArea, applied to each box's Width.
        /// </summary>
        private ComparisonImageBoundingBox ExtractByWidth(IReadOnlyList<ComparisonImageBoundingBox> targets)
        {
            switch (RepresentativeValue)
            {
                case RepresentativeValue.Min:
                    {
                        var minValue = targets.Min(x => x.Width);
                        return targets.First(x => x.Width.Equals(minValue));
                    }
                case RepresentativeValue.Max:
                    {
                        var maxValue = targets.Max(x => x.Width);
                        return targets.First(x => x.Width.Equals(maxValue));
                    }
                case RepresentativeValue.Average:
                    {
                        // With widths 4 and 8 the mean is 6. Both boxes are 2 away, and the strict
                        // comparison keeps whichever comes first in the list.
                        var averageValue = targets.Average(x => x.Width);
                        double minDiff = double.MaxValue;
                        ComparisonImageBoundingBox target = null;

                        foreach (var item in targets)
                        {
                            var diff = item.Width - averageValue;
                            var sql = diff * diff;
                            if (sql < minDiff)
                            {
                                target = item;
                                minDiff = sql;
                            }
                        }

                        return target;
                    }
                case RepresentativeValue.Median:
                    {
                        var orderedTargets = targets.OrderBy(x => x.Width).ToList();
                        return orderedTargets[orderedTargets.Count / 2];
                    }
                default:
                    throw new ArgumentOutOfRangeException(RepresentativeValue.ToString());
            }
        }

        /// <summary>
        /// Same selection rules as ExtractByArea, applied to each box's Height.
        /// </summary>
        private ComparisonImageBoundingBox ExtractByHeight(IReadOnlyList<ComparisonImageBoundingBox> targets)
        {
            switch (RepresentativeValue)
            {
                case RepresentativeValue.Min:
                    {
                        var minValue = targets.Min(x => x.Height);
                        return targets.First(x => x.Height.Equals(minValue));
                    }
                case RepresentativeValue.Max:
                    {
                        var maxValue = targets.Max(x => x.Height);
                        return targets.First(x => x.Height.Equals(maxValue));
                    }
                case RepresentativeValue.Average:
                    {
                        var averageValue = targets.Average(x => x.Height);
                        double minDiff = double.MaxValue;
                        ComparisonImageBoundingBox target = null;

                        foreach (var item in targets)
                        {
                            var diff = item.Height - averageValue;
                            var sql = diff * diff;
                            if (sql < minDiff)
                            {
                                target = item;
                                minDiff = sql;
                            }
                        }

                        return target;
                    }
                case RepresentativeValue.Median:
                    {
                        // Median uses index Count / 2, so a single enabled box is always returned
                        // as its own median.
                        var orderedTargets = targets.OrderBy(x => x.Height).ToList();
                        return orderedTargets[orderedTargets.Count / 2];
                    }
                default:
                    throw new ArgumentOutOfRangeException(RepresentativeValue.ToString());
            }
        }
    }
}
