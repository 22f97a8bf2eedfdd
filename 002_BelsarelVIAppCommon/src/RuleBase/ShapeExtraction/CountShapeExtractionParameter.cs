/*
 * Holds the settings for picking shapes by how many are found: a minimum and maximum count and an
 * out-of-range flag. Every setter stores its value and then raises the inherited update callback
 * with the rule-base type and this whole object. One constructor applies defaults and the other
 * copies a core count condition. Both write the fields directly, so construction raises no
 * callback.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ShapeExtraction
{
    /// <summary>
    /// 個数による形状抽出クラス
    /// </summary>
    [DataContract]
    [Serializable]
    public class CountShapeExtractionParameter : ShapeExtractionParameter
    {
        private int _MinCount;
        private int _MaxCount;
        private bool _IsOutRange;

        /// <summary>
        /// 最小個数
        /// </summary>
        [DataMember(Name = "minCount")]
        public int MinCount
        {
            get => _MinCount;
            set
            {
                _MinCount = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// 最大個数
        /// </summary>
        [DataMember(Name = "caxCount")]
        public int MaxCount
        {
            // This value is serialized under the data member name "caxCount" as spelled in the
            // attribute. Saved data uses that exact key, so changing the name would stop values
            // stored under the old key from being read back.
            get => _MaxCount;
            set
            {
                _MaxCount = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// 除外フラグ
        /// </summary>
        [DataMember(Name = "isOutRange")]
        public bool IsOutRange 
        {
            get => _IsOutRange;
            set
            {
                _IsOutRange = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// 個数による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        public CountShapeExtractionParameter(int number)
            : base(ShapeExtractionMethod.Count, number)
        {
            // The defaults are minimum 0 and maximum int.MinValue, so the default maximum lies
            // below the default minimum.
            this._MinCount = 0;
            this._MaxCount = int.MinValue;
            this._IsOutRange = false;
        }

        /// <summary>
        /// 個数による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        /// <param name="countShapeExtraction">個数による形状抽出条件</param>
        public CountShapeExtractionParameter(int number, CountShapeExtraction countShapeExtraction)
            : base(ShapeExtractionMethod.Count, number)
        {
            // A null condition throws before any field is assigned. Otherwise the three values are
            // copied unchanged from the core condition.
            if(countShapeExtraction == null)
                throw new ArgumentNullException(nameof(countShapeExtraction));

            this._MinCount = countShapeExtraction.MinCount;
            this._MaxCount = countShapeExtraction.MaxCount;
            this._IsOutRange = countShapeExtraction.IsOutRange;
        }
    }
}
