/*
 * Holds the strength K of a sharpness step. The default constructor sets K to 1, and the copy
 * constructor copies K from a core SharpnessImageProcessing object. Either way, the base receives
 * ImageProcessingMethod.Sharpness and the order number. Assigning K later raises
 * UpdateRuleBaseParameterEventArgs with the rule type and this object.
 */
using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
    /// <summary>
    /// シャープネスによる画像処理用パラメータです。
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class SharpnessImageProcessingParameter : ImageProcessingParameter
    {
        #region 変数
        /// <summary>
        /// The strength is an integer with no range check here, so zero or negative values are
        /// stored as given.
        /// </summary>
        private int _K;
        #endregion

        #region プロパティ
        /// <summary>
        /// シャープネスの強度。
        /// </summary>
        [DataMember(Name = "k")]
        public int K
        {
            get { return this._K; }
            set
            {
                this._K = value;
                // Fires on every assignment, even when K is set to its current value.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 前の画像までの順序番号を指定して、シャープネスによる画像処理用パラメータを初期化します。
        /// </summary>
        /// <param name="number">前の画像までの順序番号</param>
        public SharpnessImageProcessingParameter(int number)
        : base(Core.Prediction.Image.RuleBase.ImageProcessing.ImageProcessingMethod.Sharpness, number)
        {
            // The default strength of 1 is set on the field, so no event fires.
            this._K = 1;
        }

        /// <summary>
        /// 前の画像までの順序番号、シャープネスによる画像処理を指定して、シャープネスによる画像処理用パラメータを初期化します。
        /// </summary>
        /// <param name="number">前の画像までの順序番号</param>
        /// <param name="sharpnessImageProcessing">シャープネスによる画像処理</param>
        /// <exception cref="ArgumentNullException"><paramref name="sharpnessImageProcessing"/>が、Null参照です。</exception>
        public SharpnessImageProcessingParameter(int number, Core.Prediction.Image.RuleBase.ImageProcessing.SharpnessImageProcessing sharpnessImageProcessing)
        : base(Core.Prediction.Image.RuleBase.ImageProcessing.ImageProcessingMethod.Sharpness, number)
        {
            // The null check comes before the read of K, so a null source gives
            // ArgumentNullException.
            if (sharpnessImageProcessing == null)  throw new ArgumentNullException("sharpnessImageProcessing");

            this._K = sharpnessImageProcessing.K;
        }
        #endregion
    }
}
