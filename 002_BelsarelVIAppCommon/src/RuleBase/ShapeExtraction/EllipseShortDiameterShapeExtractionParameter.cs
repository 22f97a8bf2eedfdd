/*
 * Holds one rule's settings for filtering shapes by ellipse short diameter, as a min/max pair plus
 * a flag for excluding the range. Setting any property stores the value and then passes the rule
 * type and this instance to the base class's UpdateRuleBaseParameterEventArgs handler. The
 * constructors fill the fields without going through the properties, so no handler sees a change
 * while the object is built. One constructor uses defaults, and the other copies a Core
 * EllipseShortDiameterShapeExtraction.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ShapeExtraction
{
    /// <summary>
    /// 楕円の短径による形状抽出クラス
    /// </summary>
    [DataContract]
    [Serializable]
    public class EllipseShortDiameterShapeExtractionParameter : ShapeExtractionParameter
    {
        /// <summary>
        /// Serialized under the keys minDiameter, maxDiameter and isOutRange. These are fixed by
        /// the DataMember attributes, not by the field or property names.
        /// </summary>
        private double _MinDiameter;
        private double _MaxDiameter;
        private bool _IsOutRange;

        /// <summary>最小短径</summary>
        [DataMember(Name = "minDiameter")]
        public double MinDiameter
        {
            get => _MinDiameter;
            set
            {
                _MinDiameter = value;
                // The value is stored first, so a handler that reads the property sees the new
                // value. Equal values still notify.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最大短径</summary>
        [DataMember(Name = "maxDiameter")]
        public double MaxDiameter
        {
            get => _MaxDiameter;
            set
            {
                _MaxDiameter = value;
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
        /// 楕円の短径による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        public EllipseShortDiameterShapeExtractionParameter(int number)
            : base(ShapeExtractionMethod.EllipseShortDiameter, number)
        {
            this._MinDiameter = 0;
            this._MaxDiameter = int.MinValue;
            this._IsOutRange = false;
        }

        /// <summary>
        /// 楕円の短径による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        /// <param name="ellipseShortDiameterShapeExtraction">形状抽出条件</param>
        public EllipseShortDiameterShapeExtractionParameter(int number, EllipseShortDiameterShapeExtraction ellipseShortDiameterShapeExtraction)
            : base(ShapeExtractionMethod.EllipseShortDiameter, number)
        {
            // Runs after the base constructor has taken the method and number. A null source stops
            // construction here, before any field is copied.
            if (ellipseShortDiameterShapeExtraction == null)
                throw new ArgumentNullException(nameof(ellipseShortDiameterShapeExtraction));

            this._MinDiameter = ellipseShortDiameterShapeExtraction.MinDiameter;
            this._MaxDiameter = ellipseShortDiameterShapeExtraction.MaxDiameter;
            this._IsOutRange = ellipseShortDiameterShapeExtraction.IsOutRange;
        }
    }
}
