/*
 * Counts the classification regions whose best class is the configured ClassName and compares that
 * count with Count through CountOperator. Evaluate accepts a ClassificationTaskOutput or a
 * LuminanceClassificationTaskOutput and handles both through IClassificationTaskOutput. It rejects
 * null with ArgumentNullException and any other type with InvalidOperationException.
 */
using Belsarel.VI.Core.Prediction.Image.Output;
using System.Linq;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Inspection
{
    /// <summary>
    /// 分類検査項目条件クラス
    /// </summary>
    [DataContract]
    public class ClassificationInspectionItemCondition : TaskInspectionItemCondition
    {
        /// <summary>
        /// Starts empty and is serialized through the ClassName property.
        /// </summary>
        private string _ClassName = "";

        [DataMember(Name = "count")]
        private int _Count = 1;

        private ComparisonOperator _CountOperator = ComparisonOperator.GreaterThanOrEqual;

        /// <summary>
        /// コンストラクタです
        /// </summary>
        public ClassificationInspectionItemCondition() { }

        /// <summary>
        /// クラス名です
        /// </summary>
        [DataMember(Name = "className")]
        public string ClassName
        {
            get
            {
                return _ClassName;
            }
            set
            {
                _ClassName = value;
            }
        }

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
                // Negative values are ignored, and the previous count stays.
                if (value < 0) return;
                _Count = value;
            }
        }

        /// <summary>
        /// 数値の演算子です
        /// </summary>
        [DataMember(Name = "countOperator")]
        public ComparisonOperator CountOperator
        {
            get { return _CountOperator; }
            set { _CountOperator = value; }
        }

        /// <summary>
        /// 推論処理結果に従って、条件の適合性を評価します
        /// </summary>
        /// <param name="taskOutput">推論処理結果です</param>
        /// <returns>推論検査条件処理結果です</returns>
        public override ITaskInspectionItemConditionOutput Evaluate(ITaskOutput taskOutput)
        {
            IClassificationTaskOutput matchedTaskOutput;
            if (taskOutput == null)
            {
                throw new System.ArgumentNullException(nameof(taskOutput));
            }
            else if (taskOutput is ClassificationTaskOutput outputTaskGroup)
            {
                matchedTaskOutput = outputTaskGroup;
            }
            else if (taskOutput is LuminanceClassificationTaskOutput outputTask)
            {
                matchedTaskOutput = outputTask;
            }
            else
            {
                throw new System.InvalidOperationException("Type of taskOutput is invalid.");
            }

            // Each region contributes only its highest-scoring class. OrderByDescending is stable,
            // so on a tie the earlier class wins. Regions with no classes yield null and are
            // dropped. Names compare with case-sensitive ordinal equality. For example, regions
            // with classes {ok 0.9, ng 0.1} and {ng 0.7, ok 0.3}, checked for ClassName "ok", give
            // count 1.
            var count = matchedTaskOutput.Regions
                .Select(x => x.Classes.OrderByDescending(y => y.Score).FirstOrDefault())
                .Where(x => x != null)
                .Where(x => x.ClassName == ClassName)
                .Count();
            // The result is computed before the output is built, so the output carries both the
            // count and the verdict.
            var result = CountOperator.Evaluate(count, Count);
            var outputConditionItem
                = new ClassificationInspectionItemConditionOutput()
                {
                    Id = Id,
                    Count = count,
                    Result = result,
                };
            return outputConditionItem;
        }
    }
}
