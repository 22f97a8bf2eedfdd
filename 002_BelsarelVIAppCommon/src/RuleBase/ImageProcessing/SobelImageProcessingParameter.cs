/*
 * Holds the settings for a Sobel filter step: the derivative order along X, the derivative order
 * along Y, and the kernel size. The default constructor sets both orders to 1 and the kernel size
 * to 3. The copy constructor copies all three values from a core SobelImageProcessing object, and
 * both constructors pass ImageProcessingMethod.Sobel and the order number to the base. Each
 * property setter stores its value and raises UpdateRuleBaseParameterEventArgs.
 */
using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
    /// <summary>
    /// Sobel フィルタによる画像処理用パラメータです。
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class SobelImageProcessingParameter : ImageProcessingParameter
    {
        #region 変数
        /// <summary>
        /// The three values are independent fields, and no combination of orders and kernel size is
        /// checked here. For example, both orders at 0 are stored as given.
        /// </summary>
        private int _XOrder;
        private int _YOrder;
        private int _KernelSize;
        #endregion

        #region プロパティ
        [DataMember(Name = "xOrder")]
        public int XOrder
        {
            get { return this._XOrder; }
            set
            {
                this._XOrder = value;
                // Setting XOrder and then YOrder raises two events, and a listener called between
                // them sees the new X order with the old Y order.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        [DataMember(Name = "yOrder")]
        public int YOrder
        {
            get { return this._YOrder; }
            set
            {
                this._YOrder = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        [DataMember(Name = "kernelSize")]
        public int KernelSize
        {
            get { return this._KernelSize; }
            set
            {
                this._KernelSize = value;
                // As with the orders, every assignment raises the event, with no check on the
                // value.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 前の画像までの順序番号を指定して、Sobel フィルタによる画像処理用パラメータを初期化します。
        /// </summary>
        /// <param name="number">前の画像までの順序番号</param>
        public SobelImageProcessingParameter(int number)
        : base(Core.Prediction.Image.RuleBase.ImageProcessing.ImageProcessingMethod.Sobel, number)
        {
            // The defaults are first order in both directions with a kernel of 3. They are written
            // to the fields, so no event fires.
            this._XOrder = 1;
            this._YOrder = 1;
            this._KernelSize = 3;
        }

        /// <summary>
        /// 前の画像までの順序番号、Sobel フィルタによる画像処理を指定して、Sobel フィルタによる画像処理用パラメータを初期化します。
        /// </summary>
        /// <param name="number">前の画像までの順序番号</param>
        /// <param name="sobelImageProcessing">Sobel フィルタによる画像処理</param>
        /// <exception cref="ArgumentNullException"><paramref name="sobelImageProcessing"/>が、Null参照です。</exception>
        public SobelImageProcessingParameter(int number, Core.Prediction.Image.RuleBase.ImageProcessing.SobelImageProcessing sobelImageProcessing)
        : base(Core.Prediction.Image.RuleBase.ImageProcessing.ImageProcessingMethod.Sobel, number)
        {
            // A null source is rejected before any of its three values is read.
            if (sobelImageProcessing == null)  throw new ArgumentNullException("sobelImageProcessing");

            this._XOrder = sobelImageProcessing.XOrder;
            this._YOrder = sobelImageProcessing.YOrder;
            this._KernelSize = sobelImageProcessing.KernelSize;
        }
        #endregion
    }
}
