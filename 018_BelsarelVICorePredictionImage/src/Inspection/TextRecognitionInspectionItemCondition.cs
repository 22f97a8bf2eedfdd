/*
 * Inspects a text-recognition output in the same way, item by item across regions. Items with null
 * text are dropped, as are those whose score fails the optional lower or upper threshold or whose
 * box area fails the optional area test. The rest match when TextOperator accepts their text
 * against Text. The result applies CountOperator to the match count and Count, which by default
 * means at least one match. Setters ignore out-of-range numbers, and operator setters throw for
 * operators they do not support.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.Output;
using System.Runtime.Serialization;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belsarel.VI.Core.Prediction.Image.Inspection
{
    /// <summary>
    /// 文字認識判定条件
    /// </summary>
    [DataContract]
    public class TextRecognitionInspectionItemCondition : TaskInspectionItemCondition
    {
        #region Properties / Indexers
        /// <summary>
        /// Starts as an empty string. Whether that matches anything is decided by TextOperator.
        /// </summary>
        private string _Text = "";

        /// <summary>
        /// 文字
        /// </summary>
        [DataMember(Name = "text")]
        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                _Text = value;
            }
        }

        /// <summary>
        /// Without an initializer, it holds the enum's zero value until configured.
        /// </summary>
        private StringComparisonOperator _TextOperator;

        /// <summary>
        /// 文字演算子
        /// </summary>
        [DataMember(Name = "textOperator")]
        public StringComparisonOperator TextOperator
        {
            get
            {
                return _TextOperator;
            }
            set
            {
                _TextOperator = value;
            }
        }

        /// <summary>
        /// Serialized on the field, so loaded values skip the setter's 0 to 1 check. The default is
        /// 0.5.
        /// </summary>
        [DataMember(Name = "lowerThreshold")]
        private double _LowerThreshold = 0.5;

        /// <summary>
        /// 下限しきい値
        /// </summary>
        public double LowerThreshold
        {
            get
            {
                return _LowerThreshold;
            }
            set
            {
                // Out-of-range input is dropped silently, so setting -0.1 keeps the earlier
                // threshold.
                if (value < 0.0 || value > 1.0)
                {
                    return;
                }
                _LowerThreshold = value;
            }
        }

        /// <summary>
        /// Starts as null, so no lower score test runs until an operator is chosen.
        /// </summary>
        [DataMember(Name = "lowerThresholdOperator")]
        private ComparisonSizeLimitedOperator? _LowerThresholdOperator;

        /// <summary>
        /// 下限しきい値演算子
        /// </summary>
        public ComparisonSizeLimitedOperator? LowerThresholdOperator
        {
            get
            {
                return _LowerThresholdOperator;
            }
            set
            {
                // Equal and NotEqual are rejected; null turns the lower check off.
                if (value == ComparisonSizeLimitedOperator.Equal
                    || value == ComparisonSizeLimitedOperator.NotEqual)
                {
                    throw new NotSupportedException();
                }
                _LowerThresholdOperator = value;
            }
        }

        /// <summary>
        /// Defaults to 1.0. It is stored directly on deserialization, without the range check.
        /// </summary>
        [DataMember(Name = "upperThreshold")]
        private double _UpperThreshold = 1.0;

        /// <summary>
        /// 上限しきい値
        /// </summary>
        public double UpperThreshold
        {
            get
            {
                return _UpperThreshold;
            }
            set
            {
                // The same silent rule as the lower bound: values outside 0 to 1 leave the field
                // unchanged.
                if (value < 0.0 || value > 1.0)
                {
                    return;
                }
                _UpperThreshold = value;
            }
        }

        [DataMember(Name = "upperThresholdOperator")]
        private ComparisonSizeLimitedOperator? _UpperThresholdOperator;

        /// <summary>
        /// 上限しきい値演算子
        /// </summary>
        public ComparisonSizeLimitedOperator? UpperThresholdOperator
        {
            get
            {
                return _UpperThresholdOperator;
            }
            set
            {
                // Greater and GreatEqual are rejected; null turns the upper check off.
                if (value == ComparisonSizeLimitedOperator.Greater
                    || value == ComparisonSizeLimitedOperator.GreatEqual)
                {
                    throw new NotSupportedException();
                }
                _UpperThresholdOperator = value;
            }
        }

        /// <summary>
        /// Serialized on the field, so a loaded negative value is not filtered by the setter.
        /// </summary>
        [DataMember(Name = "area")]
        private int _Area;

        /// <summary>
        /// 面積
        /// </summary>
        public int Area
        {
            get
            {
                return _Area;
            }
            set
            {
                // Values below zero are ignored, and zero is accepted.
                if (value < 0)
                {
                    return;
                }
                _Area = value;
            }
        }

        /// <summary>
        /// Unlike the detection condition, this operator is serialized on the field. Null skips the
        /// area test.
        /// </summary>
        [DataMember(Name = "areaOperator")]
        private ComparisonSizeLimitedOperator? areaOperator;

        /// <summary>
        /// 面積演算子
        /// </summary>
        public ComparisonSizeLimitedOperator? AreaOperator
        {
            get
            {
                return areaOperator;
            }
            set
            {
                areaOperator = value;
            }
        }

        /// <summary>
        /// Together with the default CountOperator, the default of 1 requires at least one match.
        /// </summary>
        [DataMember(Name = "count")]
        private int _Count = 1;

        /// <summary>
        /// 件数
        /// </summary>
        public int Count
        {
            get
            {
                return _Count;
            }
            set
            {
                // A negative count is ignored and the previous value remains.
                if (value < 0)
                {
                    return;
                }
                _Count = value;
            }
        }

        private ComparisonOperator _CountOperator = ComparisonOperator.GreaterThanOrEqual;

        /// <summary>
        /// 件数演算子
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
        #endregion

        #region Constructors
        #endregion
        #region Methods
        /// <summary>
        /// 評価
        /// </summary>
        /// <param name="output"></param>
        /// <returns></returns>
        public override ITaskInspectionItemConditionOutput? Evaluate(ITaskOutput output)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }
            // Outputs of another task type throw InvalidOperationException, with the parameter
            // name as its message.
            if (output is not TextRecognitionTaskOutput textRecognitionOutput)
            {
                throw new InvalidOperationException(nameof(output));
            }
            var itemOutput = new TextRecognitionInspectionItemConditionOutput()
            {
                Id = Id
            };
            var detailOutputs = new List<IScoredTextBoundingBox>();
            // Items from every region go into one match list, in traversal order.
            foreach (var region in textRecognitionOutput.Regions)
            {
                foreach (var detailOutput in region.Items)
                {
                    if (detailOutput.Text == null)
                    {
                        continue;
                    }
                    if (LowerThresholdOperator != null)
                    {
                        // The score is passed first and LowerThreshold second, matching the order
                        // used for the upper bound.
                        var lowerThresholdResult =
                            ((ComparisonSizeLimitedOperator)LowerThresholdOperator).Evaluate(detailOutput.Score, LowerThreshold);
                        if (!lowerThresholdResult)
                        {
                            continue;
                        }
                    }
                    if (UpperThresholdOperator != null)
                    {
                        var upperThresholdResult =
                            ((ComparisonSizeLimitedOperator)UpperThresholdOperator).Evaluate(detailOutput.Score, UpperThreshold);
                        if (!upperThresholdResult)
                        {
                            continue;
                        }
                    }
                    if (AreaOperator != null)
                    {
                        // The box area is width times height. A 15 by 40 box, for example, is
                        // tested as 600 against Area.
                        var areaResult =
                            ((ComparisonSizeLimitedOperator)AreaOperator).Evaluate(detailOutput.Width * detailOutput.Height, Area);
                        if (!areaResult)
                        {
                            continue;
                        }
                    }
                    // The text comparison is reached only after the score and area filters that
                    // are set have passed.
                    var textResult =
                        TextOperator.Evaluate(detailOutput.Text, Text);
                    if (textResult)
                    {
                        detailOutputs.Add(detailOutput);
                    }
                }
            }
            itemOutput.Matches = detailOutputs;
            // Example: no matches with Count 1 and the default operator evaluate 0 against 1.
            itemOutput.Result = CountOperator.Evaluate(itemOutput.Count, Count);
            return itemOutput;
        }
        #endregion
    }
}
