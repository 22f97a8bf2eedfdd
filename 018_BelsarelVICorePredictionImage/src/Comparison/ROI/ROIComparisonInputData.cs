/*
 * Carries the box list handed to ROI comparisons, always tagged with ComparisonType.ROI. Both
 * values are fixed in the constructor and exposed read-only. The constructor accepts null, so the
 * null check lives in ROIComparisonDataList.CreateInputData, and the boxes inside the list are
 * still changed by the comparisons.
 */
using System.Diagnostics.CodeAnalysis;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Comparison.ROI
{
    /// <summary>
    /// ROI比較処理の引数で使用するデータのクラスです。
    /// </summary>
    public class ROIComparisonInputData : IComparisonInputData
    {
        private readonly ComparisonType _comparisonType;

        private readonly ComparisonImageBoundingBoxList _comparisonImageBoundingBoxList;

        public ComparisonType ComparisonType => _comparisonType;

        public ComparisonImageBoundingBoxList ComparisonImageBoundingBoxList => _comparisonImageBoundingBoxList;

        /// <summary>
        /// 【 ROIComparisonInputData 】コンストラクタです
        /// </summary>
        /// <param name="comparisonImageBoundingBoxList">入力データ</param>
        public ROIComparisonInputData(ComparisonImageBoundingBoxList comparisonImageBoundingBoxList)
        {
            _comparisonType = Prediction.Image.Comparison.ComparisonType.ROI;

            _comparisonImageBoundingBoxList = comparisonImageBoundingBoxList;
        }
    }
}
