/*
 * Holds the kernel settings for an opening step: a single kernel size, a kernel shape, a
 * separate-kernels flag, and separate X and Y sizes. Each property setter stores its value and
 * raises UpdateRuleBaseParameterEventArgs with the rule type and this object. The defaults are
 * size 3 with a cross shape, the X and Y sizes also at 3, and the flag off. The copy constructor
 * instead takes all five values from a core OpeningImageProcessing object. Nothing here keeps
 * KernelSize and the X and Y sizes in step, or picks between them based on IsSeparateKernels.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
    /// <summary>
    /// オープニングによる画像処理用パラメータです。
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class OpeningImageProcessingParameter : ImageProcessingParameter
    {
        #region 変数
        /// <summary>
        /// The single kernel size is stored alongside _KernelSizeX and _KernelSizeY and is not
        /// derived from them.
        /// </summary>
        private int _KernelSize;
        private KernelShape _KernelShape;
        /// <summary>
        /// This flag is only stored and serialized here. Which sizes a consumer uses when it is
        /// true or false is not decided in this class.
        /// </summary>
        private bool _IsSeparateKernels;
        /// <summary>
        /// The X and Y sizes are kept even while IsSeparateKernels is false, so switching the flag
        /// back on restores the earlier pair.
        /// </summary>
        private int _KernelSizeX;
        private int _KernelSizeY;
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
                // Every setter notifies on each assignment. Setting several properties in a row,
                // such as KernelSizeX and then KernelSizeY, raises one event per property, so
                // listeners can observe the state where only one has changed.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// カーネル形状。
        /// </summary>
        [DataMember(Name = "kernelShape")]
        public KernelShape KernelShape
        {
            get { return this._KernelShape; }
            set
            {
                this._KernelShape = value;
                // Changing the shape does not touch any of the sizes.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// 前面と背景を、別々のカーネルで生成するかどうか。
        /// </summary>
        [DataMember(Name = "isSeparateKernels")]
        public bool IsSeparateKernels
        {
            get { return this._IsSeparateKernels; }
            set
            {
                this._IsSeparateKernels = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// カーネルの X 方向のサイズ。
        /// </summary>
        [DataMember(Name = "kernelSizeX")]
        public int KernelSizeX
        {
            get { return this._KernelSizeX; }
            set
            {
                this._KernelSizeX = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// カーネルの Y 方向のサイズ。
        /// </summary>
        [DataMember(Name = "kernelSizeY")]
        public int KernelSizeY
        {
            get { return this._KernelSizeY; }
            set
            {
                this._KernelSizeY = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 前の画像までの順序番号を指定して、オープニングによる画像処理用パラメータを初期化します。
        /// </summary>
        /// <param name="number">前の画像までの順序番号</param>
        public OpeningImageProcessingParameter(int number)
        : base(Core.Prediction.Image.RuleBase.ImageProcessing.ImageProcessingMethod.Opening, number)
        {
            // KernelSize and the X and Y sizes all start at 3, so they agree until one is changed.
            // The fields are written directly, so no event fires.
            this._KernelSize = 3;
            this._KernelShape = KernelShape.Cross;
            this._IsSeparateKernels = false;
            this._KernelSizeX = 3;
            this._KernelSizeY = 3;
        }

        /// <summary>
        /// 前の画像までの順序番号、オープニングによる画像処理を指定して、オープニングによる画像処理用パラメータを初期化します。
        /// </summary>
        /// <param name="number">前の画像までの順序番号</param>
        /// <param name="openingImageProcessing">オープニングによる画像処理</param>
        /// <exception cref="ArgumentNullException"><paramref name="openingImageProcessing"/>が、Null参照です。</exception>
        public OpeningImageProcessingParameter(int number, Core.Prediction.Image.RuleBase.ImageProcessing.OpeningImageProcessing openingImageProcessing)
        : base(Core.Prediction.Image.RuleBase.ImageProcessing.ImageProcessingMethod.Opening, number)
        {
            // The null check comes first, since the five reads that follow would fail on a null
            // source.
            if (openingImageProcessing == null)  throw new ArgumentNullException("openingImageProcessing");

            // All five values are copied field by field, so no update event is raised.
            this._KernelSize = openingImageProcessing.KernelSize;
            this._KernelShape = openingImageProcessing.KernelShape;
            this._IsSeparateKernels = openingImageProcessing.IsSeparateKernels;
            this._KernelSizeX = openingImageProcessing.KernelSizeX;
            this._KernelSizeY = openingImageProcessing.KernelSizeY;
        }
        #endregion
    }
}
