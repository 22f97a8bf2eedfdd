/*
 * Filters a list of image bounding boxes by comparing each box's height with the height of one
 * base box chosen by BaseExtraction. Process builds an inclusive [minimum, maximum] range from the
 * base height, either by adding MinOffset and MaxOffset or by multiplying by MinRate and MaxRate.
 * It then disables every enabled non-base box whose height falls outside the range, or inside it
 * when IsOutRange is set. The base box's IsEnabled is set to IsBaseInclude at the end, and the
 * list is changed in place rather than returned.
 */
using System;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Prediction.Image.Comparison.ROI.Extraction;

namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI
{
    /// <summary>
    /// 高さを用いたROI比較機能を提供します。
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(ValueBaseExtraction))]
    [KnownType(typeof(DirectionBaseExtraction))]
    public class HeightROIComparison : IROIComparison
    {
        /// <summary>
        /// 比較を行う対象となるROIを抽出する処理です。
        /// </summary>
        [DataMember(Name = "baseExtraction")]
        public IBaseExtraction BaseExtraction { get; set; }

        /// <summary>
        /// 最小区間を検討する用の比率
        /// </summary>
        [DataMember(Name = "minRate")]
        public double MinRate { get; set; }

        /// <summary>
        /// 最大区間を検討する用の比率
        /// </summary>
        [DataMember(Name = "maxRate")]
        public double MaxRate { get; set; }

        /// <summary>
        /// 最小区間を検討する用のオフセット
        /// </summary>
        [DataMember(Name = "minOffset")]
        public double MinOffset { get; set; }

        /// <summary>
        /// 最大区間を検討する用のオフセット
        /// </summary>
        [DataMember(Name = "maxOffset")]
        public double MaxOffset { get; set; }

        /// <summary>
        /// 出力範囲値 範囲内 or 範囲外
        /// </summary>
        [DataMember(Name = "isOutRange")]
        public bool IsOutRange { get; set; }

        /// <summary>
        /// 基本のROIを出力対象に含めるかどうか
        /// </summary>
        [DataMember(Name = "isBaseInclude")]
        public bool IsBaseInclude { get; set; }

        /// <summary>
        /// When true, the range is the base height plus the offsets and the rates are unused; when
        /// false, it is the base height times the rates and the offsets are unused.
        /// </summary>
        [DataMember(Name = "useFixedOffsets")]
        public bool UseFixedOffsets { get; set; }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="baseExtraction">基準ROIを取得するプロセスです。</param>
        /// <param name="minRate">指定範囲の最小比率</param>
        /// <param name="maxRate">指定範囲の最大比率</param>
        /// <param name="minOffset">指定範囲の最小オフセット</param>
        /// <param name="maxOffset">成果範囲の最大オフセット</param>
        /// <param name="isOutRange">出力範囲が指定範囲外が否か</param>
        /// <param name="isBaseInclude">基準ROIを含めるかどうか</param>
        public HeightROIComparison(IBaseExtraction baseExtraction, double minRate, double maxRate, double minOffset, double maxOffset, bool isOutRange, bool isBaseInclude,bool useFixedOffsets)
        {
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
        /// 高さを用いたROI比較処理を行います。
        /// </summary>
        /// <param name="comparisonImageBoundingBoxList"></param>
        /// <returns></returns>
        public void Process(ComparisonImageBoundingBoxList comparisonImageBoundingBoxList)
        {
            if (comparisonImageBoundingBoxList == null)
            {
                throw new ArgumentNullException(nameof(comparisonImageBoundingBoxList));
            }

            // An empty list returns before extraction, leaving every flag as it was, the base
            // box's included.
            if (comparisonImageBoundingBoxList.Any() is false)
            {
                return;
            }

            var baseComparisonImageBoundingBox = BaseExtraction.Extract(comparisonImageBoundingBoxList.ComparisonImageBoundingBoxes); 

            //抽出できなかった場合は処理しない
            if (baseComparisonImageBoundingBox == null)
            {
                return;
            }

            // The base height is read from the base box's BoundingBox, while each target below is
            // read through its own Height property.
            var baseHeight = baseComparisonImageBoundingBox.BoundingBox.Height;

            // Example: a base height of 50 with MinRate 0.5 and MaxRate 2 gives 25 to 100; with
            // UseFixedOffsets and offsets -5 and 5 it gives 45 to 55.
            var minimum = UseFixedOffsets == true ? baseHeight + MinOffset : baseHeight * MinRate;

            var maximum = UseFixedOffsets == true ? baseHeight + MaxOffset : baseHeight * MaxRate;

            foreach (var comparisonImageBoundingBox in comparisonImageBoundingBoxList.ComparisonImageBoundingBoxes)
            {
                //無効な物は処理しない
                //基準矩形の場合、処理しない
                if (comparisonImageBoundingBox.IsEnabled is false || comparisonImageBoundingBox == baseComparisonImageBoundingBox)
                {
                    continue;
                }

                var targetHeight = comparisonImageBoundingBox.Height;

                // Bounds are inclusive on both sides, so a target exactly at minimum or maximum
                // counts as inside. If minimum exceeds maximum, no height is inside, and every
                // target is disabled when IsOutRange is false.
                if (IsOutRange is false)
                {
                    //範囲内の場合、範囲外の判定にする
                    if (targetHeight < minimum || targetHeight > maximum)
                    {
                        comparisonImageBoundingBox.IsEnabled = false;
                    }
                }
                else
                {
                    //範囲外の場合、範囲内の判定にする
                    if (targetHeight >= minimum && targetHeight <= maximum)
                    {
                        comparisonImageBoundingBox.IsEnabled = false;
                    }
                }
            }

            // Set after the loop regardless of the base box's earlier state, so it can re-enable a
            // base box that another comparison disabled.
            baseComparisonImageBoundingBox.IsEnabled = IsBaseInclude;
        }
    }
}
