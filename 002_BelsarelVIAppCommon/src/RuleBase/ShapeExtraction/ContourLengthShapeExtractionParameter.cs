/*
 * Holds the settings for picking shapes by contour length: a minimum and maximum length held as
 * doubles and an out-of-range flag. Every setter stores its value and then raises the inherited
 * update callback with the rule-base type and this object. One constructor applies defaults and
 * the other copies a core contour-length condition. Both write the fields directly, so
 * construction raises no callback.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ShapeExtraction
{
    /// <summary>
    /// 輪郭線の長さによる形状抽出クラス
    /// </summary>
    [DataContract]
    [Serializable]
    public class ContourLengthShapeExtractionParameter : ShapeExtractionParameter
    {
        private double _MinLength;
        private double _MaxLength;
        private bool _IsOutRange;

        /// <summary>
        /// 最小輪郭長
        /// </summary>
        [DataMember(Name = "minLength")]
        public double MinLength
        {
            get => _MinLength;
            set
            {
                _MinLength = value;
                // The callback is skipped when no listener is attached. Otherwise it runs
                // synchronously inside the setter, after the new value is already stored.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// 最大輪郭長
        /// </summary>
        [DataMember(Name = "maxLength")]
        public double MaxLength
        {
            get => _MaxLength;
            set
            {
                _MaxLength = value;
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
        /// 輪郭線の長さによる形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        public ContourLengthShapeExtractionParameter(int number)
            : base(ShapeExtractionMethod.ContourLength, number)
        {
            this._MinLength = 0;
            // int.MinValue is widened to a double here, so the default maximum lies below the
            // default minimum of 0.
            this._MaxLength = int.MinValue;
            this._IsOutRange = false;
        }

        /// <summary>
        /// 輪郭線の長さによる形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        /// <param name="contourLengthShapeExtraction">輪郭線の長さによる形状抽出条件</param>
        public ContourLengthShapeExtractionParameter(int number, ContourLengthShapeExtraction contourLengthShapeExtraction)
            : base(ShapeExtractionMethod.ContourLength, number)
        {
            // A null condition throws ArgumentNullException before any field is touched. Otherwise
            // the three values are copied as they are, with no range check between minimum and
            // maximum.
            if(contourLengthShapeExtraction == null)
                throw new ArgumentNullException(nameof(contourLengthShapeExtraction));

            this._MinLength = contourLengthShapeExtraction.MinLength;
            this._MaxLength = contourLengthShapeExtraction.MaxLength;
            this._IsOutRange = contourLengthShapeExtraction.IsOutRange;
        }
    }
}
