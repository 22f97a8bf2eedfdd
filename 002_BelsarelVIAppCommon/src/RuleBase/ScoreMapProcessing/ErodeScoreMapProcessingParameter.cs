/*
 * Holds the erosion settings for one score map processing step as a serializable parameter object.
 * It keeps a single kernel size, a kernel shape, a flag for separate X and Y sizes, and the two
 * per-axis sizes. Values come from defaults or are copied from an ErodeScoreMapProcessing. Every
 * setter assigns its field and then calls the base class's UpdateRuleBaseParameterEventArgs
 * handler with this object.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;
using Belsarel.VI.App.Common.Resources;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing
{
    /// <summary>
    /// Persisted under the DataMember names given below. Every field is saved whether or not
    /// separate kernels are selected.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ErodeScoreMapProcessingParameter : ScoreMapProcessingParameter
    {
        #region 変数定義

        /// <summary>収縮化に使用するカーネルサイズ</summary>
        private int _KernelSize;

        /// <summary>収縮化に使用するカーネルの形状</summary>
        private KernelShape _KernelShape;

        /// <summary>異なるサイズのカーネルを定義するかを表す値</summary>
        private bool _IsSeparateKernels;

        /// <summary>X方向に分けて収縮化に使用するカーネルサイズ</summary>
        private int _KernelSizeX;

        /// <summary>Y方向に分けて収縮化に使用するカーネルサイズ</summary>
        private int _KernelSizeY;

        #endregion

        #region プロパティ定義

        /// <summary>収縮化に使用するカーネルサイズを取得または設定する</summary>
        [DataMember(Name = "kernelSize")]
        public int KernelSize
        {
            get { return _KernelSize; }
            set
            {
                _KernelSize = value;
                // Any int is accepted. Assigning the current value again still raises a
                // notification, because there is no equality check before the call.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>収縮化に使用するカーネルの形状を取得または設定する</summary>
        [DataMember(Name = "kernelShape")]
        public KernelShape KernelShape
        {
            get { return _KernelShape; }
            set
            {
                _KernelShape = value;
                // The shape is stored without checking, then one notification follows.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>異なるサイズのカーネルを定義するかを表す値を取得または設定する</summary>
        [DataMember(Name = "isSeparateKernels")]
        public bool IsSeparateKernels
        {
            get { return _IsSeparateKernels; }
            set
            {
                _IsSeparateKernels = value;
                // Changing the mode never rewrites the stored sizes. KernelSize and the X/Y pair
                // all survive a toggle.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>X方向に分けて収縮化に使用するカーネルサイズを取得または設定する</summary>
        [DataMember(Name = "kernelSizeX")]
        public int KernelSizeX
        {
            get { return _KernelSizeX; }
            set
            {
                _KernelSizeX = value;
                // Each axis size is stored on its own, with no check against the other axis or
                // against KernelSize.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>Y方向に分けて収縮化に使用するカーネルサイズを取得または設定する</summary>
        [DataMember(Name = "kernelSizeY")]
        public int KernelSizeY
        {
            get { return _KernelSizeY; }
            set
            {
                _KernelSizeY = value;
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        public ErodeScoreMapProcessingParameter(int number) : base(ScoreMapProcessingMethod.Erode, number)
        {
            // Defaults are a 3 by 3 rectangle, single-size mode, and per-axis sizes of 3. Field
            // writes keep construction free of notifications.
            this._KernelSize = 3;
            this._KernelShape = KernelShape.Rectangle;
            this._IsSeparateKernels = false;
            this._KernelSizeX = 3;
            this._KernelSizeY = 3;
        }

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        /// <param name="erodeScoreMapProcessing">保存等を行う収縮化</param>
        public ErodeScoreMapProcessingParameter(int number, ErodeScoreMapProcessing erodeScoreMapProcessing) : base(ScoreMapProcessingMethod.Erode, number)
        {
            // A null source throws ArgumentNullException before any field changes.
            if (erodeScoreMapProcessing == null)
                throw new ArgumentNullException(MessageResource.CannotProcess + ", " + MessageResource.BecauseNull + ": " + nameof(erodeScoreMapProcessing));

            // The five values are copied straight from the source without validation or
            // notification.
            this._KernelSize = erodeScoreMapProcessing.KernelSize;
            this._KernelShape = erodeScoreMapProcessing.KernelShape;
            this._IsSeparateKernels = erodeScoreMapProcessing.IsSeparateKernels;
            this._KernelSizeX = erodeScoreMapProcessing.KernelSizeX;
            this._KernelSizeY = erodeScoreMapProcessing.KernelSizeY;
        }

        #endregion
    }
}
