/*
 * Holds the settings of a polygon-approximation shape extraction: a side count, a minimum and
 * maximum side length, an out-of-range flag and a smoothing flag, each saved under its data
 * contract name. Each of the five setters stores its value and then raises the base class's update
 * event with the rule-base type and this instance, even when the new value equals the old one. The
 * two constructors pass the PolygonApproximation method and the given number to the base. They
 * assign the backing fields directly, so no event fires while the object is built.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ShapeExtraction
{
    /// <summary>
    /// 多角形近似による形状抽出クラス
    /// </summary>
    [DataContract]
    [Serializable]
    public class PolygonApproximationShapeExtractionParameter : ShapeExtractionParameter
    {
        /// <summary>
        /// Backing fields. Only the constructors bypass the properties, and with them the update
        /// event.
        /// </summary>
        private int _LineCount;
        private double _MinLength;
        private double _MaxLength;
        private bool _IsOutRange;
        private bool _IsSmoothing;

        /// <summary>辺の数</summary>
        [DataMember(Name = "lineCount")]
        public int LineCount
        {
            get => _LineCount;
            set
            {
                _LineCount = value;
                // Setting several properties one after another raises one event per property, each
                // after its own field is stored.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最小辺長</summary>
        [DataMember(Name = "minLength")]
        public double MinLength
        {
            get => _MinLength;
            set
            {
                _MinLength = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最大辺長</summary>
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

        /// <summary>平滑化するか</summary>
        [DataMember(Name = "isSmoothing")]
        public bool IsSmoothing
        {
            get => _IsSmoothing;
            set
            {
                _IsSmoothing = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// 多角形近似による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        public PolygonApproximationShapeExtractionParameter(int number)
            : base(ShapeExtractionMethod.PolygonApproximation, number)
        {
            // Defaults are no sides, minimum length 0 and both flags off. The maximum length
            // starts at int.MinValue.
            this._LineCount = 0;
            this._MinLength = 0;
            this._MaxLength = int.MinValue;
            this._IsOutRange = false;
            this._IsSmoothing = false;
        }

        /// <summary>
        /// 多角形近似による形状抽出クラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        /// <param name="polygonApproximationShapeExtraction">形状抽出条件</param>
        public PolygonApproximationShapeExtractionParameter(int number, PolygonApproximationShapeExtraction polygonApproximationShapeExtraction)
            : base(ShapeExtractionMethod.PolygonApproximation, number)
        {
            // A null condition throws ArgumentNullException before any of the five values is
            // copied.
            if (polygonApproximationShapeExtraction == null)
                throw new ArgumentNullException(nameof(polygonApproximationShapeExtraction));

            this._LineCount = polygonApproximationShapeExtraction.LineCount;
            this._MinLength = polygonApproximationShapeExtraction.MinLength;
            this._MaxLength = polygonApproximationShapeExtraction.MaxLength;
            this._IsOutRange = polygonApproximationShapeExtraction.IsOutRange;
            this._IsSmoothing = polygonApproximationShapeExtraction.IsSmoothing;
        }
    }
}
