/*
 * Holds the input-contour settings for shape extraction: the contour type, a threshold and an
 * inversion flag. Each setter stores the value and then calls the base class's
 * UpdateRuleBaseParameterEventArgs handler with the rule type and this object. The constructors
 * write the fields directly, so construction raises no notification. One constructor takes a
 * position number and uses defaults. The other takes explicit values and always gives number 0 to
 * the base.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ShapeExtraction
{
    /// <summary>
    /// 入力輪郭のパラメータクラス（リストの先頭に置き、輪郭抽出の閾値と反転を持つ）
    /// </summary>
    [DataContract]
    [Serializable]
    public class InputContourShapeExtractionParameter : ShapeExtractionParameter
    {
        /// <summary>
        /// The DataMember names make the serialized keys inputContourType, threshold and inverse.
        /// </summary>
        private InputContourType _InputContourType;
        private double _Threshold;
        private bool _Inverse;

        /// <summary>入力輪郭の種別</summary>
        [DataMember(Name = "inputContourType")]
        public InputContourType InputContourType
        {
            get => _InputContourType;
            set
            {
                _InputContourType = value;
                // Called after each write, including writes of an unchanged value. It is skipped
                // when no handler is attached.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>輪郭抽出の閾値</summary>
        [DataMember(Name = "threshold")]
        public double Threshold
        {
            get => _Threshold;
            set
            {
                _Threshold = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>二値化を反転するか</summary>
        [DataMember(Name = "inverse")]
        public bool Inverse
        {
            get => _Inverse;
            set
            {
                _Inverse = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// 入力輪郭のパラメータクラスのコンストラクタ
        /// </summary>
        /// <param name="number">番号</param>
        public InputContourShapeExtractionParameter(int number)
            : base(ShapeExtractionMethod.InputContour, number)
        {
            // Built through the number-taking constructor, the entry starts as an Image contour
            // with threshold 0 and no inversion.
            this._InputContourType = InputContourType.Image;
            this._Threshold = 0;
            this._Inverse = false;
        }

        /// <summary>
        /// 入力輪郭のパラメータクラスのコンストラクタ（番号は 0）
        /// </summary>
        /// <param name="inputContourType">入力輪郭の種別</param>
        /// <param name="threshold">輪郭抽出の閾値</param>
        /// <param name="inverse">二値化を反転するか</param>
        public InputContourShapeExtractionParameter(InputContourType inputContourType, double threshold, bool inverse)
            : base(ShapeExtractionMethod.InputContour, 0)
        {
            // Values are taken as given: there is no source object to null-check, and the
            // threshold is not range-checked.
            this._InputContourType = inputContourType;
            this._Threshold = threshold;
            this._Inverse = inverse;
        }
    }
}
