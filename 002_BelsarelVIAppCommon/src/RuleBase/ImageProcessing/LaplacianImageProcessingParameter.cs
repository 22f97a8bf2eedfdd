/*
 * Holds the kernel size for a Laplacian image-processing step and notifies listeners whenever
 * KernelSize is assigned. It is built either with a default kernel size of 3 or by copying the
 * kernel size out of a core LaplacianImageProcessing object. Both paths pass
 * ImageProcessingMethod.Laplacian and the order number to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
    /// <summary>
    /// ラプラシアンによる画像処理用パラメータです。
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class LaplacianImageProcessingParameter : ImageProcessingParameter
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
                // This is raised on every assignment, with no check that the value changed or is
                // in any range.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 前の画像までの順序番号を指定して、ラプラシアンによる画像処理用パラメータを初期化します。
        /// </summary>
        /// <param name="number">前の画像までの順序番号</param>
        public LaplacianImageProcessingParameter(int number)
    : base(Core.Prediction.Image.RuleBase.ImageProcessing.ImageProcessingMethod.Laplacian, number)
        {
            // The default kernel size is written to the field, so no update event is raised.
            this._KernelSize = 3;
        }

        /// <summary>
        /// 前の画像までの順序番号、ラプラシアンによる画像処理を指定して、ラプラシアンによる画像処理用パラメータを初期化します。
        /// </summary>
        /// <param name="number">前の画像までの順序番号</param>
        /// <param name="laplacianImageProcessing">ラプラシアンによる画像処理</param>
        /// <exception cref="ArgumentNullException"><paramref name="laplacianImageProcessing"/>が、Null参照です。</exception>
        public LaplacianImageProcessingParameter(int number, Core.Prediction.Image.RuleBase.ImageProcessing.LaplacianImageProcessing laplacianImageProcessing)
        : base(Core.Prediction.Image.RuleBase.ImageProcessing.ImageProcessingMethod.Laplacian, number)
        {
            // KernelSize is read only after this check, so a null argument gives
            // ArgumentNullException instead of a NullReferenceException. The base constructor has
            // already run by this point.
            if (laplacianImageProcessing == null)  throw new ArgumentNullException("laplacianImageProcessing");

            this._KernelSize = laplacianImageProcessing.KernelSize;
        }
        #endregion
    }
}
