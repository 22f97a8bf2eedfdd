/*
 * Filters a list of image bounding boxes by comparing each box's brightness with the brightness of
 * one base box chosen by BaseExtraction. Process reads the base brightness and builds an inclusive
 * [minimum, maximum] range from either offsets or rates. It then disables every enabled non-base
 * box that falls outside the range, or inside it when IsOutRange is set, and finally sets the base
 * box's IsEnabled to IsBaseInclude. Brightness is read through GetBrightness, which returns a
 * value already stored on the box. Only when that yields null does GetBrightnessValue compute the
 * value and write it back onto the box.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Prediction.Image.Comparison.ROI.Extraction;
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI.Brightness;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI
{
    /// <summary>
    /// 明るさを用いたROI比較機能を提供します。
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(ValueBaseExtraction))]
    [KnownType(typeof(DirectionBaseExtraction))]
    public class BrightnessROIComparison :IROIComparison
    {
        /// <summary>
        /// 比較を行う対象となるROIを抽出する処理です。
        /// </summary>
        [DataMember(Name = "baseExtraction")]
        public IBaseExtraction BaseExtraction { get; set; }

        /// <summary>
        /// 比較対象ROIの明るさに対する最小閾値として掛け合わされる値
        /// </summary>
        [DataMember(Name = "minRate")]
        public double MinRate { get; set; }

        /// <summary>
        /// 比較対象ROIの明るさに対する最大閾値として掛け合わされる値
        /// </summary>
        [DataMember(Name = "maxRate")]
        public double MaxRate { get; set; }

        /// <summary>
        /// 比較対象ROIの明るさに対する最小閾値として加算される値
        /// </summary>
        [DataMember(Name = "minOffset")]
        public double MinOffset { get; set; }

        /// <summary>
        /// 比較対象ROIの明るさに対する最大閾値として加算される値
        /// </summary>
        [DataMember(Name = "maxOffset")]
        public double MaxOffset { get; set; }

        /// <summary>
        /// 出力範囲値 範囲内 or 範囲外
        /// </summary>
        [DataMember(Name = "isOutRange")]
        public bool IsOutRange { get; set; }

        /// <summary>
        /// 基準対象のROIを出力Dataに含めるかどうか
        /// </summary>
        [DataMember(Name = "isBaseInclude")]
        public bool IsBaseInclude { get; set; }

        /// <summary>
        /// 明るさをどのように取得するか
        /// </summary>
        [DataMember(Name = "brightnessType")]
        public BrightnessType BrightnessType { get; set; }

        /// <summary>
        /// Selects how the range is built. When true, minimum and maximum are the base brightness
        /// plus MinOffset and MaxOffset, and the rates are ignored. When false, they are the base
        /// brightness times MinRate and MaxRate, and the offsets are ignored.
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
        /// <param name="brightnessType">特徴量の数の項目</param>
        public BrightnessROIComparison( IBaseExtraction baseExtraction, double minRate, double maxRate, double minOffset, double maxOffset, bool isOutRange, bool isBaseInclude, BrightnessType brightnessType,bool useFixedOffsets)
        {
            // Values are stored without checks. If the computed minimum ends up above the maximum,
            // the range is empty: with IsOutRange false every enabled target is disabled, and with
            // IsOutRange true none are.
            BaseExtraction = baseExtraction;
            MinRate = minRate;
            MaxRate = maxRate;
            MinOffset = minOffset;
            MaxOffset = maxOffset;
            IsOutRange = isOutRange;
            IsBaseInclude = isBaseInclude;
            BrightnessType = brightnessType;
            UseFixedOffsets = useFixedOffsets;
        }
        /// <summary>
        /// 明るさを用いたROI比較処理を行います。
        /// </summary>
        /// <param name="comparisonImageBoundingBoxList"></param>
        /// <returns></returns>
        public void Process(ComparisonImageBoundingBoxList comparisonImageBoundingBoxList)
        {
            if (comparisonImageBoundingBoxList == null)
            {
                throw new ArgumentNullException(nameof(comparisonImageBoundingBoxList));
            }

            // An empty list leaves everything unchanged, including the base box's flag.
            if (comparisonImageBoundingBoxList.Any() is false)
            {
                return;
            }

            // Extract is given every box, disabled ones included, so the base box may itself be
            // disabled; its flag is overwritten at the end anyway.
            var baseComparisonImageBoundingBox = BaseExtraction.Extract(comparisonImageBoundingBoxList.ComparisonImageBoundingBoxes);

            //抽出できなかった場合は処理しない
            if (baseComparisonImageBoundingBox == null)
            {
                return;
            }
            double baseBrightness;

            var baseBrightnessTemp = this.GetBrightness(baseComparisonImageBoundingBox);
            // GetBrightness must run first. When the box has no Brightness object, it attaches an
            // empty one and returns null, and GetBrightnessValue then writes the computed value
            // into that object; calling GetBrightnessValue alone on such a box would dereference a
            // null Brightness.
            baseBrightness = baseBrightnessTemp != null ? baseBrightnessTemp.GetValueOrDefault() : this.GetBrightnessValue(baseComparisonImageBoundingBox);

            // Example: a base brightness of 100 with MinRate 0.8 and MaxRate 1.2 gives the range
            // 80 to 120; with UseFixedOffsets and offsets -10 and 20 it gives 90 to 120.
            var minimum = UseFixedOffsets == true? baseBrightness + MinOffset : baseBrightness * MinRate;

            var maximum = UseFixedOffsets == true ? baseBrightness + MaxOffset : baseBrightness * MaxRate;

            foreach (var comparisonImageBoundingBox in comparisonImageBoundingBoxList.ComparisonImageBoundingBoxes)
            {
                //無効な物は処理しない
                //基準矩形の場合、処理しない
                if (comparisonImageBoundingBox.IsEnabled is false || comparisonImageBoundingBox == baseComparisonImageBoundingBox)
                {
                    continue;
                }

                var targetBrightnessTemp = GetBrightness(comparisonImageBoundingBox);

                var targetBrightness = targetBrightnessTemp != null ? targetBrightnessTemp.GetValueOrDefault() : this.GetBrightnessValue(comparisonImageBoundingBox);

                // Both bounds are inclusive. With the range 80 to 120, a target of exactly 80 or
                // 120 stays enabled when IsOutRange is false and is disabled when it is true.
                if (IsOutRange is false)
                {
                    //範囲内の場合、範囲外の判定にする
                    if (targetBrightness < minimum || targetBrightness > maximum)
                    {
                        comparisonImageBoundingBox.IsEnabled = false;
                    }
                }
                else
                {
                    //範囲外の場合、範囲内の判定にする
                    if (targetBrightness >= minimum && targetBrightness <= maximum)
                    {
                        comparisonImageBoundingBox.IsEnabled = false;
                    }
                }
            }

            // Runs after the loop regardless of the base box's previous state, so a base box that
            // was disabled becomes enabled again when IsBaseInclude is true.
            baseComparisonImageBoundingBox.IsEnabled = IsBaseInclude;
        }

        /// <summary>
        /// ROIの明るさ値を取得します。
        /// </summary>
        /// <param name="comparisonImageBoundingBox">明るさ値を取得するROIです。</param>
        /// <returns>ROIの光度</returns>
        private double? GetBrightness(ComparisonImageBoundingBox comparisonImageBoundingBox)
        {
            if (comparisonImageBoundingBox.Brightness == null)
            {
                comparisonImageBoundingBox.Brightness = new Core.Data.Brightness();
                return null;
            }

            // Only the field chosen by BrightnessType is read, and values stored under other types
            // are ignored. An undefined enum value throws ArgumentOutOfRangeException.
            switch (BrightnessType)
            {
                case BrightnessType.MinValue:
                    return comparisonImageBoundingBox.Brightness.MinValue;
                case BrightnessType.MaxValue:
                    return comparisonImageBoundingBox.Brightness.MaxValue;
                case BrightnessType.AverageValue:
                    return comparisonImageBoundingBox.Brightness.AverageValue;
                case BrightnessType.MedianValue:
                    return comparisonImageBoundingBox.Brightness.MedianValue;
                default:
                    throw new ArgumentOutOfRangeException(BrightnessType.ToString());
            }
        }

        /// <summary>
        /// ROIの明るさ値を取得します。
        /// </summary>
        /// <param name="comparisonImageBoundingBox">明るさ値を取得するROIです。</param>
        /// <returns>ROIの光度</returns>
        private double GetBrightnessValue(ComparisonImageBoundingBox comparisonImageBoundingBox)
        {
            // The value is computed from the box's Image for the current BrightnessType and stored
            // in the matching field, so a later Process on the same box reads it through
            // GetBrightness instead of extracting it again.
            var brightness = BrightnessExtractor.Extract(comparisonImageBoundingBox.Image, BrightnessType);
            switch (BrightnessType)
            {
                case BrightnessType.MinValue:
                    comparisonImageBoundingBox.Brightness.MinValue = brightness;
                    break;
                case BrightnessType.MaxValue:
                    comparisonImageBoundingBox.Brightness.MaxValue = brightness;
                    break;
                case BrightnessType.AverageValue:
                    comparisonImageBoundingBox.Brightness.AverageValue = brightness;
                    break;
                case BrightnessType.MedianValue:
                    comparisonImageBoundingBox.Brightness.MedianValue = brightness;
                    break;
                default:
                    throw new ArgumentOutOfRangeException(BrightnessType.ToString());
            }

            return brightness;
        
        }
    }
}
