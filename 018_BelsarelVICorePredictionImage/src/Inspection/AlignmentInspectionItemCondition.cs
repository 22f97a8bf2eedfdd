/*
 * Evaluates one alignment inspection condition: it counts the regions of an AlignmentTaskOutput
 * whose ROI angle passes optional lower and upper bound checks, then compares that count with
 * Count through CountOperator to set Result. The property setters restrict the bounds and
 * operators. Out-of-range angles are dropped silently, and operators that point the wrong way
 * throw. Evaluate reads the backing fields directly. AlignmentTaskInspectionItem overwrites Count
 * and CountOperator before each call.
 */
using Belsarel.VI.Core.Prediction.Image.Output;
using System;
using System.Linq;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Inspection
{
    /// <summary>
    /// 較正検査項目条件クラス
    /// </summary>
    [DataContract]
    public class AlignmentInspectionItemCondition : TaskInspectionItemCondition
    {
        [DataMember(Name = "angle")]
        private double _Angle = 0;

        [DataMember(Name = "lowerAngle")]
        private double _LowerAngle = 0;

        /// <summary>
        /// Defaults to GreaterThanOrEqual, so a new condition checks the lower bound of 0. Null
        /// turns the lower check off entirely.
        /// </summary>
        [DataMember(Name = "lowerAngleOperator")]
        private ComparisonSizeLimitedOperator? _LowerAngleOperator = ComparisonSizeLimitedOperator.GreaterThanOrEqual;

        [DataMember(Name = "upperAngle")]
        private double _UpperAngle = 360;

        /// <summary>
        /// Null by default, so the upper bound is not checked until an operator is set.
        /// </summary>
        [DataMember(Name = "upperAngleOperator")]
        private ComparisonSizeLimitedOperator? _UpperAngleOperator = null;

        [DataMember(Name = "count")]
        private int _Count = 1;

        /// <summary>
        /// Has no DataMember of its own and is serialized through the CountOperator property.
        /// </summary>
        private ComparisonOperator _CountOperator = ComparisonOperator.GreaterThanOrEqual;

        /// <summary>
        /// コンストラクタです
        /// </summary>
        public AlignmentInspectionItemCondition() { }

        /// <summary>
        /// 角度です
        /// </summary>
        public double Angle
        {
            get
            {
                return _Angle;
            }
            // Wraps out-of-range input with a single 360 shift, not a full modulo: -30 becomes 330
            // and 400 becomes 40, but -400 becomes -40.
            set
            {
                if (value < 0)
                {
                    _Angle = value + 360;
                }
                else if (value > 360)
                {
                    _Angle = value - 360;
                }
                else
                {
                    _Angle = value;
                }
            }
        }

        /// <summary>
        /// 以上を表す角度です
        /// </summary>
        public double LowerAngle
        {
            get
            {
                return _LowerAngle;
            }
            // Values outside 0 to 360 inclusive are ignored, and the previous bound stays.
            set
            {
                if (value < 0 || value > 360)
                {
                    return;
                }
                _LowerAngle = value;
            }
        }

        /// <summary>
        /// 以上の演算子です
        /// </summary>
        public ComparisonSizeLimitedOperator? LowerAngleOperator
        {
            get
            {
                return _LowerAngleOperator;
            }
            // The less-than operators throw NotSupportedException. Any other value, including
            // null, is stored.
            set
            {
                if (value == ComparisonSizeLimitedOperator.LessThan || value == ComparisonSizeLimitedOperator.LessThanOrEqual)
                {
                    throw new NotSupportedException();
                }
                _LowerAngleOperator = value;
            }
        }

        /// <summary>
        /// 以下を表す角度です
        /// </summary>
        public double UpperAngle
        {
            get
            {
                return _UpperAngle;
            }
            // Accepts 0 up to but not including 360, so the field's initial 360 cannot be set
            // again through this property.
            set
            {
                if (value < 0 || value >= 360)
                {
                    return;
                }
                _UpperAngle = value;
            }
        }

        /// <summary>
        /// 以下の演算子です
        /// </summary>
        public ComparisonSizeLimitedOperator? UpperAngleOperator
        {
            get
            {
                return _UpperAngleOperator;
            }
            // The greater-than operators throw NotSupportedException. Any other value, including
            // null, is stored.
            set
            {
                if (value == ComparisonSizeLimitedOperator.GreaterThan || value == ComparisonSizeLimitedOperator.GreaterThanOrEqual)
                {
                    throw new NotSupportedException();
                }
                _UpperAngleOperator = value;
            }
        }

        /// <summary>
        /// 数値です
        /// </summary>
        public int Count
        {
            get { return _Count; }
            // Negative counts are ignored, and the previous value stays.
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
        /// 推論処理結果に従って、条件の適合性を評価します
        /// </summary>
        /// <param name="taskOutput">推論処理結果です</param>
        /// <returns>推論検査条件処理結果です</returns>
        public override ITaskInspectionItemConditionOutput Evaluate(ITaskOutput taskOutput)
        {
            // A null taskOutput also fails this type test, so it ends here with
            // InvalidOperationException rather than ArgumentNullException.
            if (!(taskOutput is AlignmentTaskOutput output))
            {
                throw new InvalidOperationException("Type of taskOutput is invalid.");
            }
            // A region counts only when both checks pass, and a null operator makes its check
            // pass. With both operators null, every region counts. Each operator receives the
            // region's ROI angle first and the bound second.
            var count = output.Regions
                .Select(x => new
                {
                    MatchedRegions = x,
                    LowerAngleResult = !_LowerAngleOperator.HasValue || _LowerAngleOperator.Value.Evaluate(x.ROI.Angle, _LowerAngle)
                })
                .Select(x => new
                {
                    x.MatchedRegions,
                    x.LowerAngleResult,
                    UpperAngleResult = !_UpperAngleOperator.HasValue || _UpperAngleOperator.Value.Evaluate(x.MatchedRegions.ROI.Angle, _UpperAngle)
                })
                .Where(x => x.LowerAngleResult && x.UpperAngleResult)
                .Count();
            var outputConditionItem = new AlignmentInspectionItemConditionOutput()
            {
                Id = Id,
                Count = count,
            };
            // Result compares the region count just stored on the output with this condition's
            // Count.
            outputConditionItem.Result = CountOperator.Evaluate(outputConditionItem.Count, Count);
            return outputConditionItem;
        }
    }
}
