/*
 * Holds the settings of a linearity shape extraction: an allowable distance, a minimum and maximum
 * rate, and an out-of-range flag, each saved under its data contract name. Every setter stores the
 * value first and then raises the base class's update event with the rule-base type and this
 * instance, whether or not the value changed. Both constructors assign the backing fields
 * directly, so neither raises that event. One starts from defaults and the other copies a core
 * LinearityShapeExtraction field by field.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ShapeExtraction
{
    /// <summary>
    /// 直線度による形状抽出クラス
    /// </summary>
    [DataContract]
    [Serializable]
    public class LinearityShapeExtractionParameter : ShapeExtractionParameter
    {
        /// <summary>
        /// Backing fields. Only the constructors write them directly.
        /// </summary>
        private double _AllowableDistance;
        private bool _IsOutRange;
        private double _MinRate;
        private double _MaxRate;

        /// <summary>許容距離</summary>
        [DataMember(Name = "allowableDistance")]
        public double AllowableDistance
        {
            get => _AllowableDistance;
            set
            {
                _AllowableDistance = value;
                // The event is built with this instance after the field is stored, so a handler
                // already sees the updated value.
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

        /// <summary>最小直線率</summary>
        [DataMember(Name = "minRate")]
        public double MinRate
        {
            get => _MinRate;
            set
            {
                _MinRate = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最大直線率</summary>
        [DataMember(Name = "maxRate")]
        public double MaxRate
        {
            get => _MaxRate;
            set
            {
                _MaxRate = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// 直線度による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        public LinearityShapeExtractionParameter(int number)
            : base(ShapeExtractionMethod.Linearity, number)
        {
            this._AllowableDistance = 0;
            this._IsOutRange = false;
            // Defaults are distance 0, flag off, and a rate range from 0 to 1.
            this._MinRate = 0;
            this._MaxRate = 1d;
        }

        /// <summary>
        /// 直線度による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        /// <param name="linearityShapeExtraction">形状抽出条件</param>
        public LinearityShapeExtractionParameter(int number, LinearityShapeExtraction linearityShapeExtraction)
            : base(ShapeExtractionMethod.Linearity, number)
        {
            // The source is checked before copying, so a null source fails with an
            // ArgumentNullException that names the parameter, instead of a NullReferenceException
            // on the first read.
            if (linearityShapeExtraction == null)
                throw new ArgumentNullException(nameof(linearityShapeExtraction));

            this._AllowableDistance = linearityShapeExtraction.AllowableDistance;
            this._IsOutRange = linearityShapeExtraction.IsOutRange;
            this._MinRate = linearityShapeExtraction.MinRate;
            this._MaxRate = linearityShapeExtraction.MaxRate;
        }
    }
}
