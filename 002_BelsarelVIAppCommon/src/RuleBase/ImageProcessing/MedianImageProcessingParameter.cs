/*
 * Holds the kernel size for a median filter step and reports each KernelSize assignment through
 * UpdateRuleBaseParameterEventArgs. The default constructor sets 3 through the property rather
 * than the field, so, unlike the copy constructor, it runs the setter's notification path during
 * construction. The copy constructor takes KernelSize from a core MedianImageProcessing object.
 */
using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
    /// <summary>
    /// メディアン フィルタによる画像処理用パラメータです。
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class MedianImageProcessingParameter : ImageProcessingParameter
    {
        #region 変数
        private int _KernelSize;
        #endregion

        #region プロパティ
        /// <summary>
        /// カーネル サイズ。
        /// </summary>
        [DataMember(Name = "kernelSize")]
        public int KernelSize
        {
            get { return this._KernelSize; }
            set
            {
                this._KernelSize = value;
                // There is no equality or range check, so every set raises the event.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 前の画像までの順序番号を指定して、メディアン フィルタによる画像処理用パラメータを初期化します。
        /// </summary>
        /// <param name="number">前の画像までの順序番号</param>
        public MedianImageProcessingParameter(int number)
    : base(Core.Prediction.Image.RuleBase.ImageProcessing.ImageProcessingMethod.Median, number)
        {
            // 規定値
            this.KernelSize = 3;
        }

        /// <summary>
        /// 前の画像までの順序番号、メディアン フィルタによる画像処理を指定して、メディアン フィルタによる画像処理用パラメータを初期化します。
        /// </summary>
        /// <param name="number">前の画像までの順序番号</param>
        /// <param name="medianImageProcessing">メディアン フィルタによる画像処理</param>
        /// <exception cref="ArgumentNullException"><paramref name="medianImageProcessing"/>が、Null参照です。</exception>
        public MedianImageProcessingParameter(int number, Core.Prediction.Image.RuleBase.ImageProcessing.MedianImageProcessing medianImageProcessing)
        : base(Core.Prediction.Image.RuleBase.ImageProcessing.ImageProcessingMethod.Median, number)
        {
            // Throws ArgumentNullException for a null source before any of its values is read.
            if (medianImageProcessing == null)  throw new ArgumentNullException("medianImageProcessing");

            // The value is written to the field, so copying raises no update event.
            this._KernelSize = medianImageProcessing.KernelSize;
        }
        #endregion
    }
}
