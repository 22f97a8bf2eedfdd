/*
 * Pairs a ROIMethod with the IROIComparison that carries out that check, and registers the record
 * with the base comparison data as type ROI under the given number. The KnownType attributes name
 * the concrete comparison classes so a data contract serializer can restore the interface-typed
 * ROIComparison property. ROIComparisonDataList skips records whose ROIMethod is NoneValue.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI
{
    /// <summary>
    /// ROI比較処理を行うのに必要な検査機能や数値範囲を定義するデータです。
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(AreaROIComparison))]
    [KnownType(typeof(BrightnessROIComparison))]
    [KnownType(typeof(HeightROIComparison))]
    [KnownType(typeof(WidthROIComparison))]
    public class ROIComparisonData : ComparisonData
    {
        /// <summary>
        /// ROI比較の方法を設定します
        /// </summary>
        [DataMember(Name = "roiComparisonMethod")]
        public ROIMethod ROIMethod { get; set; }

        /// <summary>
        /// ROIでの比較内容を設定します。
        /// </summary>
        [DataMember(Name = "roiComparison")]
        public IROIComparison ROIComparison { get; set; }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="roiMethod">ROIで行う検査の方法種類</param>
        /// <param name="roiComparison">ROIの比較処理機能を提供するインターフェイス</param>
        /// <param name="number">識別番号</param>
        public ROIComparisonData(ROIMethod roiMethod, IROIComparison roiComparison,int number)
            : base(ComparisonType.ROI, number)
        {
            this.ROIMethod = roiMethod;
            this.ROIComparison = roiComparison;
        }

    }
}
