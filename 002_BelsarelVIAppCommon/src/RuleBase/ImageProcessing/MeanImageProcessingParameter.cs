/*
 * Holds the kernel size for a mean filter step. Construction either sets the default size 3 or
 * copies KernelSize from a core MeanImageProcessing instance. In both cases the base class
 * receives ImageProcessingMethod.Mean with the order number. Later changes go through the
 * KernelSize setter, which raises UpdateRuleBaseParameterEventArgs.
 */
using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
    /// <summary>
    /// 平均フィルタによる画像処理用パラメータです。
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class MeanImageProcessingParameter : ImageProcessingParameter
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
                // It fires for every set, even when the value is unchanged, and the value itself
                // is not validated.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 前の画像までの順序番号を指定して、平均フィルタによる画像処理用パラメータを初期化します。
        /// </summary>
        /// <param name="number">前の画像までの順序番号</param>
        public MeanImageProcessingParameter(int number)
    : base(Core.Prediction.Image.RuleBase.ImageProcessing.ImageProcessingMethod.Mean, number)
        {
            // The default of 3 is set on the field, bypassing the setter and its event.
            this._KernelSize = 3;
        }

        /// <summary>
        /// 前の画像までの順序番号、平均フィルタによる画像処理を指定して、平均フィルタによる画像処理用パラメータを初期化します。
        /// </summary>
        /// <param name="number">前の画像までの順序番号</param>
        /// <param name="meanImageProcessing">平均フィルタによる画像処理</param>
        /// <exception cref="ArgumentNullException"><paramref name="meanImageProcessing"/>が、Null参照です。</exception>
        public MeanImageProcessingParameter(int number, Core.Prediction.Image.RuleBase.ImageProcessing.MeanImageProcessing meanImageProcessing)
        : base(Core.Prediction.Image.RuleBase.ImageProcessing.ImageProcessingMethod.Mean, number)
        {
            // Null is rejected up front, because the copy on the next line would otherwise fail
            // with NullReferenceException.
            if (meanImageProcessing == null)  throw new ArgumentNullException("meanImageProcessing");

            this._KernelSize = meanImageProcessing.KernelSize;
        }
        #endregion
    }
}
