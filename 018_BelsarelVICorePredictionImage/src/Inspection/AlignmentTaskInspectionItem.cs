/*
 * Combines the alignment conditions of one inspection item into a single verdict. Evaluate pushes
 * the item's Count and CountOperator into each AlignmentInspectionItemCondition and evaluates them
 * all against the same task output. It then sums their region counts and compares the sum with the
 * item's Count. That combined result replaces each condition output's own Result and chooses
 * between MatchedValue and the supplied defaultResult.
 */
using Belsarel.VI.Core.Prediction.Image.Output;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Inspection
{
    /// <summary>
    /// 較正検査項目クラス
    /// </summary>
    [DataContract]
    [KnownType(typeof(TaskInspectionItemCondition))]
    [KnownType(typeof(SegmentationInspectionItemCondition))]
    [KnownType(typeof(ClassificationInspectionItemCondition))]
    [KnownType(typeof(ShapeExtractionInspectionItemCondition))]
    [KnownType(typeof(ScriptInspectionItemCondition))]
    [KnownType(typeof(TextDetectionInspectionItemCondition))]
    [KnownType(typeof(BarcodeReaderInspectionItemCondition))]
    [KnownType(typeof(ROIComparisonInspectionItemCondition))]
    [KnownType(typeof(AlignmentInspectionItemCondition))]
    public class AlignmentTaskInspectionItem : TaskInspectionItem, IAlignmentTaskInspectionItem
    {
        [DataMember(Name = "count")]
        private int _Count = 1;

        /// <summary>
        /// Serialized through the CountOperator property, which carries the DataMember.
        /// </summary>
        private ComparisonOperator _CountOperator = ComparisonOperator.GreaterThanOrEqual;

        /// <summary>
        /// 数値です
        /// </summary>
        public int Count
        {
            get { return _Count; }
            set
            {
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
        /// 推論処理結果に従って、検査項目の適合性を評価します
        /// </summary>
        /// <param name="taskOutput">推論処理結果です</param>
        /// <param name="defaultResult">NG値です</param>
        /// <returns>推論検査項目処理結果です</returns>
        public override ITaskInspectionItemOutput Evaluate(ITaskOutput taskOutput, string defaultResult)
        {
            if (taskOutput == null)
            {
                throw new System.ArgumentNullException(nameof(taskOutput));
            }
            // A disabled item returns null instead of an output, but only after a null taskOutput
            // has already thrown.
            if (!IsEnabled)
            {
                return null;
            }

            var taskInspectionItemConditionOutputs = new List<ITaskInspectionItemConditionOutput>();
            foreach (var condition in Conditions)
            {
                // Conditions of any other type are skipped and produce no output. The two
                // assignments change the stored condition objects, so the item's settings replace
                // their own for this call and for later ones.
                if (condition is AlignmentInspectionItemCondition alignmentInspection)
                {
                    alignmentInspection.Count = Count;
                    alignmentInspection.CountOperator = CountOperator;
                    taskInspectionItemConditionOutputs.Add(alignmentInspection.Evaluate(taskOutput));
                }
            }
            // Every entry comes from AlignmentInspectionItemCondition.Evaluate, so the cast holds.
            // For example, two conditions counting 2 and 3 regions give allCount 5. With no
            // alignment conditions the sum is 0.
            var allCount = taskInspectionItemConditionOutputs.Select(x => (x as AlignmentInspectionItemConditionOutput).Count).Sum();
            var allResult = CountOperator.Evaluate(allCount, _Count);

            // Each condition's own Result is overwritten, so every output reports the same
            // combined verdict.
            foreach (var x in taskInspectionItemConditionOutputs)
            {
                if (x is AlignmentInspectionItemConditionOutput alignmentInspection)
                {
                    alignmentInspection.Result = allResult;
                }
            }
            return new TaskInspectionItemOutput()
            {
                Id = Id,
                ConditionOutputs = taskInspectionItemConditionOutputs,
                Result = allResult ? MatchedValue : defaultResult,
            };
        }
    }
}
