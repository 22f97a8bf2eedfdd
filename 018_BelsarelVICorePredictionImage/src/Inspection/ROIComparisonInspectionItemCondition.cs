/*
 * Checks position comparison results from a ROIComparisonTaskOutput. Evaluate gathers the
 * comparison bounding box of each region whose box is enabled and gives that list to the output.
 * It then compares the output's Count with this condition's Count through CountOperator to produce
 * Result. Only Count and CountOperator configure the check, and the Count setter ignores negative
 * values.
 */
using Belsarel.VI.Core.Prediction.Image.Output;
using System.Linq;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Inspection
{
    /// <summary>
    /// 位置比較項目条件クラス
    /// </summary>
    [DataContract]
    public class ROIComparisonInspectionItemCondition : TaskInspectionItemCondition
    {
        [DataMember(Name = "count")]
        private int _Count = 1;

        /// <summary>
        /// Serialized through the CountOperator property, which carries the DataMember.
        /// </summary>
        private ComparisonOperator _CountOperator = ComparisonOperator.GreaterThanOrEqual;

        /// <summary>
        /// コンストラクタです
        /// </summary>
        public ROIComparisonInspectionItemCondition() { }

        /// <summary>
        /// 数値です
        /// </summary>
        public int Count
        {
            get
            {
                return _Count;
            }
            set
            {
                // Negative counts are ignored, and the previous value stays.
                if (value < 0)
                {
                    return;
                }
                _Count = value;
            }
        }

        /// <summary>
        /// 数値の演算子です
        /// </summary>
        [DataMember(Name = "countOperator")]
        public ComparisonOperator CountOperator
        {
            get
            {
                return _CountOperator;
            }
            set
            {
                _CountOperator = value;
            }
        }

        /// <summary>
        /// 推論処理結果に従って、条件の適合性を評価します
        /// </summary>
        /// <param name="taskOutput">推論処理結果です</param>
        /// <returns>推論検査条件処理結果です</returns>
        public override ITaskInspectionItemConditionOutput Evaluate(ITaskOutput taskOutput)
        {
            if (taskOutput == null)
            {
                throw new System.ArgumentNullException(nameof(taskOutput));
            }
            if (!(taskOutput is ROIComparisonTaskOutput output))
            {
                throw new System.InvalidOperationException("Type of taskOutput is invalid.");
            }
            // Boxes that are not enabled are left out of the list. For example, three regions with
            // one disabled box give a list of two.
            var singleInspectionItemOutput = output.Regions
                .Where(x => x.ComparisonBoundingBox.IsEnabled)
                .Select(x => x.ComparisonBoundingBox)
                .ToList();

            var outputConditionItem = new ROIComparisonInspectionItemConditionOutput()
            {
                Id = Id,
                ComparisonBoundingBox = singleInspectionItemOutput,
            };
            // Result is computed after the box list is assigned and reads the output object's
            // Count.
            outputConditionItem.Result
                = CountOperator.Evaluate(outputConditionItem.Count, Count);
            return outputConditionItem;
        }
    }
}
