/*
 * Filters a list of bounding boxes by area relative to one base box chosen by a pluggable
 * extraction strategy. Process asks BaseExtraction for the base item and builds an inclusive area
 * band, either as the base area times MinRate and MaxRate or as the base area plus MinOffset and
 * MaxOffset. Each other enabled box is then disabled when its area falls outside the band, or
 * inside it when IsOutRange is set. The base box's enabled flag is set to IsBaseInclude at the
 * end. Apart from the base box, this step only turns boxes off and never turns them back on.
 */
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI.Extraction;
using System.Runtime.Serialization;
using System;
using System.Linq;

namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI
{
    /// <summary>
    /// 面積ROI比較（差分比較のフィルタ）
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(DirectionBaseExtraction))]
    [KnownType(typeof(ValueBaseExtraction))]
    public class AreaROIComparison : IROIComparison
    {
        /// <summary>
        /// 基準抽出
        /// </summary>
        [DataMember(Name = "baseExtraction")]
        public IBaseExtraction BaseExtraction { get; set; }

        /// <summary>
        /// 最小比
        /// </summary>
        [DataMember(Name = "minRate")]
        public double MinRate { get; set; }

        /// <summary>
        /// 最大比
        /// </summary>
        [DataMember(Name = "maxRate")]
        public double MaxRate { get; set; }

        /// <summary>
        /// 最小偏差
        /// </summary>
        [DataMember(Name = "minOffset")]
        public double MinOffset { get; set; }

        /// <summary>
        /// 最大偏差
        /// </summary>
        [DataMember(Name = "maxOffset")]
        public double MaxOffset { get; set; }

        /// <summary>
        /// 範囲外
        /// </summary>
        [DataMember(Name = "isOutRange")]
        public bool IsOutRange { get; set; }

        /// <summary>
        /// 基準を含む
        /// </summary>
        [DataMember(Name = "isBaseInclude")]
        public bool IsBaseInclude { get; set; }

        /// <summary>
        /// 固定偏差を用いる
        /// </summary>
        [DataMember(Name = "useFixedOffsets")]
        public bool UseFixedOffsets { get; set; }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="baseExtraction"></param>
        /// <param name="minRate"></param>
        /// <param name="maxRate"></param>
        /// <param name="minOffset"></param>
        /// <param name="maxOffset"></param>
        /// <param name="isOutRange"></param>
        /// <param name="isBaseInclude"></param>
        /// <param name="useFixedOffsets"></param>
        public AreaROIComparison(IBaseExtraction baseExtraction, double minRate, double maxRate,
            double minOffset, double maxOffset, bool isOutRange, bool isBaseInclude, bool useFixedOffsets)
        {
            // Values are stored as given, with no check that rates or offsets are non-negative or
            // that the minimum is below the maximum.
            BaseExtraction = baseExtraction;
            MinRate = minRate;
            MaxRate = maxRate;
            MinOffset = minOffset;
            MaxOffset = maxOffset;
            IsOutRange = isOutRange;
            IsBaseInclude = isBaseInclude;
            UseFixedOffsets = useFixedOffsets;
        }

        /// <summary>
        /// 分析
        /// </summary>
        /// <param name="comparisonImageBoundingBoxList"></param>
        /// <exception cref="ArgumentNullException"></exception>
        public void Process(ComparisonImageBoundingBoxList comparisonImageBoundingBoxList)
        {
            if (comparisonImageBoundingBoxList == null)
            {
                throw new ArgumentNullException(nameof(comparisonImageBoundingBoxList));
            }
            // An empty list returns before the extraction is consulted, so no box, including any
            // base box, is changed.
            if (!comparisonImageBoundingBoxList.Any())
            {
                return;
            }
            // The strategy chooses the base from every box. A null result means there is no
            // reference, and the list is left untouched.
            var baseItem = BaseExtraction.Extract(comparisonImageBoundingBoxList.ComparisonImageBoundingBoxes);
            if (baseItem is null)
            {
                return;
            }
            // The base area is taken from its bounding box as width times height, while the other
            // boxes use their Area property. Both must be in the same units for the band to make
            // sense.
            var baseArea = baseItem.BoundingBox.Width * baseItem.BoundingBox.Height;
            // Example: a 10 by 20 base gives area 200. Rates 0.5 and 1.5 give the band 100 to 300;
            // fixed offsets of -50 and +50 give 150 to 250.
            var minValue = UseFixedOffsets ? baseArea + MinOffset : baseArea * MinRate;
            var maxValue = UseFixedOffsets ? baseArea + MaxOffset : baseArea * MaxRate;
            foreach (var item in comparisonImageBoundingBoxList.ComparisonImageBoundingBoxes)
            {
                // Boxes that an earlier filter already disabled are skipped, so several
                // comparisons can be chained on one list.
                if (!item.IsEnabled)
                {
                    continue;
                }
                // The base is matched by reference and skipped here, because its flag is decided
                // after the loop.
                if (ReferenceEquals(item, baseItem))
                {
                    continue;
                }
                var area = item.Area;
                if (!IsOutRange)
                {
                    // In-range mode, with the band 100 to 300: areas 99 and 301 are disabled,
                    // while 100 and 300 stay enabled because both ends are inclusive.
                    if (area < minValue || area > maxValue)
                    {
                        item.IsEnabled = false;
                    }
                }
                else
                {
                    // Out-of-range mode inverts the test and disables boxes lying within the
                    // inclusive band.
                    if (area >= minValue && area <= maxValue)
                    {
                        item.IsEnabled = false;
                    }
                }
            }
            // This overwrites the base box's flag either way, so it becomes enabled even if it was
            // disabled before Process ran.
            baseItem.IsEnabled = IsBaseInclude;
        }
    }
}
