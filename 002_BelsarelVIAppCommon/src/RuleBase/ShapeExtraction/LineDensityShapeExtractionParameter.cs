/*
 * Holds one rule's settings for filtering shapes by line density: a minimum, a maximum and an
 * out-of-range flag. Each setter stores its value and then passes the rule type and this instance
 * to the base class's UpdateRuleBaseParameterEventArgs handler. The constructors write the fields
 * directly, so no notification is raised during construction. One constructor uses defaults, and
 * the other copies a Core LineDensityShapeExtraction.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ShapeExtraction
{
    /// <summary>
    /// 線の密度による形状抽出クラス
    /// </summary>
    [DataContract]
    [Serializable]
    public class LineDensityShapeExtractionParameter : ShapeExtractionParameter
    {
        /// <summary>
        /// Serialized as minDensity, maxDensity and isOutRange, through the DataMember names on the
        /// properties.
        /// </summary>
        private double _MinDensity;
        private double _MaxDensity;
        private bool _IsOutRange;

        /// <summary>最小密度</summary>
        [DataMember(Name = "minDensity")]
        public double MinDensity
        {
            get => _MinDensity;
            set
            {
                _MinDensity = value;
                // The handler runs after every write, whether or not the value changed. It does
                // nothing if none is attached.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最大密度</summary>
        [DataMember(Name = "maxDensity")]
        public double MaxDensity
        {
            get => _MaxDensity;
            set
            {
                _MaxDensity = value;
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
        /// 線の密度による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        public LineDensityShapeExtractionParameter(int number)
            : base(ShapeExtractionMethod.LineDensity, number)
        {
            this._MinDensity = 0;
            // The default range is 0 to 1, while the other range rules here start their maximum at
            // int.MinValue.
            this._MaxDensity = 1d;
            this._IsOutRange = false;
        }

        /// <summary>
        /// 線の密度による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        /// <param name="lineDensityShapeExtraction">形状抽出条件</param>
        public LineDensityShapeExtractionParameter(int number, LineDensityShapeExtraction lineDensityShapeExtraction)
            : base(ShapeExtractionMethod.LineDensity, number)
        {
            // The base constructor has already run. A null source throws here, before any field is
            // copied.
            if (lineDensityShapeExtraction == null)
                throw new ArgumentNullException(nameof(lineDensityShapeExtraction));

            this._MinDensity = lineDensityShapeExtraction.MinDensity;
            this._MaxDensity = lineDensityShapeExtraction.MaxDensity;
            this._IsOutRange = lineDensityShapeExtraction.IsOutRange;
        }
    }
}
