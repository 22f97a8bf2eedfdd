/*
 * Holds one rule's settings for filtering shapes by hole count, as integer bounds plus an
 * out-of-range flag. Writing a property stores the value and then calls the base class's
 * UpdateRuleBaseParameterEventArgs handler with the rule type and this object. The constructors
 * assign the fields directly, so neither the default setup nor copying a Core HolesShapeExtraction
 * notifies anyone.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ShapeExtraction
{
    /// <summary>
    /// 穴の個数による形状抽出クラス
    /// </summary>
    [DataContract]
    [Serializable]
    public class HolesShapeExtractionParameter : ShapeExtractionParameter
    {
        /// <summary>
        /// Unlike the length-based rules, the bounds here are int. They are serialized as minCount
        /// and maxCount, with the flag as isOutRange.
        /// </summary>
        private int _MinCount;
        private int _MaxCount;
        private bool _IsOutRange;

        /// <summary>最小個数</summary>
        [DataMember(Name = "minCount")]
        public int MinCount
        {
            get => _MinCount;
            set
            {
                _MinCount = value;
                // Notifies after every assignment, with no check for an unchanged value. Nothing
                // happens if no handler is attached.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最大個数</summary>
        [DataMember(Name = "maxCount")]
        public int MaxCount
        {
            get => _MaxCount;
            set
            {
                _MaxCount = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>除外フラグ</summary>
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
        /// 穴の個数による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        public HolesShapeExtractionParameter(int number)
            : base(ShapeExtractionMethod.Holes, number)
        {
            this._MinCount = 0;
            this._MaxCount = int.MinValue;
            this._IsOutRange = false;
        }

        /// <summary>
        /// 穴の個数による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        /// <param name="holesShapeExtraction">形状抽出条件</param>
        public HolesShapeExtractionParameter(int number, HolesShapeExtraction holesShapeExtraction)
            : base(ShapeExtractionMethod.Holes, number)
        {
            // Checked after the base constructor has run. A null source throws before MinCount,
            // MaxCount or IsOutRange is copied.
            if (holesShapeExtraction == null)
                throw new ArgumentNullException(nameof(holesShapeExtraction));

            this._MinCount = holesShapeExtraction.MinCount;
            this._MaxCount = holesShapeExtraction.MaxCount;
            this._IsOutRange = holesShapeExtraction.IsOutRange;
        }
    }
}
