/*
 * Checks barcode reading results. Evaluate walks every decoded item in every region of a
 * BarcodeReaderTaskOutput and keeps the items that have text, pass the optional area filter and
 * pass the text comparison. It stores them as Matches, then compares the output's Count with this
 * condition's Count through CountOperator to give Result. The Area and Count setters ignore
 * negative values, while Text, TextOperator and AreaOperator are stored as given.
 */
using Belsarel.VI.Core.Prediction.Image.Output;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Inspection
{
    /// <summary>
    /// バーコードリーダー検査項目条件クラス
    /// </summary>
    [DataContract]
    public class BarcodeReaderInspectionItemCondition : TaskInspectionItemCondition
    {
        /// <summary>
        /// コンストラクタです
        /// </summary>
        public BarcodeReaderInspectionItemCondition() { }

        /// <summary>
        /// バーコードの文字列値です
        /// </summary>
        [DataMember(Name = "text")]
        public string Text { get; set; } = "";

        /// <summary>
        /// バーコードの文字列値の演算子です
        /// </summary>
        [DataMember(Name ="textOperator")]
        public StringComparisonOperator TextOperator { get; set; }

        /// <summary>
        /// バーコードの面積です
        /// </summary>
        [DataMember(Name = "area")]
        private int _Area = 0;

        /// <summary>
        /// バーコードの面積です
        /// </summary>
        public int Area
        {
            get
            {
                return _Area;
            }
            // Negative areas are ignored, and the previous value stays.
            set
            {
                if (value < 0)
                {
                    return;
                }
                _Area = value;
            }
        }

        /// <summary>
        /// バーコードの面積の演算子です
        /// </summary>
        [DataMember(Name = "areaOperator")]
        public ComparisonSizeLimitedOperator? AreaOperator { get; set; }

        [DataMember(Name = "count")]
        private int _Count = 1;

        /// <summary>
        /// Has no DataMember and is serialized through the CountOperator property instead.
        /// </summary>
        private ComparisonOperator _CountOperator = ComparisonOperator.GreaterThanOrEqual;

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
            // Null was rejected above, so reaching this throw means the output belongs to another
            // task type.
            if (!(taskOutput is BarcodeReaderTaskOutput barcodeReaderTaskOutput))
            {
                throw new System.InvalidOperationException($"Type of {nameof(taskOutput)} is invalid.");
            }

            var outputConditionItem = new BarcodeReaderInspectionItemConditionOutput()
            {
                Id = Id,
            };
            var matches = new List<ITextBoundingBox>();

            foreach (var output in barcodeReaderTaskOutput.Regions)
            {
                foreach (var item in output.Items)
                {
                    // Items whose Text is null are dropped before either filter runs.
                    if (item.Text == null)
                    {
                        continue;
                    }
                    // The area test runs only when AreaOperator is set. It compares Width times
                    // Height with Area, so an item 20 by 10 is tested as 200.
                    if (AreaOperator.HasValue
                        && !AreaOperator.Value.Evaluate(item.Width * item.Height, Area))
                    {
                        continue;
                    }
                    // The text test always runs, with the item's text first and the configured
                    // Text second.
                    if (!TextOperator.Evaluate(item.Text, Text))
                    {
                        continue;
                    }
                    matches.Add(item);
                }
            }
            // Result is computed only after Matches is set, and it uses the output object's Count
            // rather than a local tally.
            outputConditionItem.Matches = matches;
            outputConditionItem.Result
                = CountOperator.Evaluate(outputConditionItem.Count, Count);
            return outputConditionItem;
        }
    }
}
