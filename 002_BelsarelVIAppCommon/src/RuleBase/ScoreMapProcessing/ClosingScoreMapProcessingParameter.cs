/*
 * Holds the morphological closing settings for one score map processing step as a serializable
 * parameter object. It keeps a single square kernel size, a kernel shape, a flag for using
 * separate X and Y sizes, and the two per-axis sizes. Values start from defaults or are copied
 * from a ClosingScoreMapProcessing. Each setter writes its field and then calls the base class's
 * UpdateRuleBaseParameterEventArgs handler with this object.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;
using Belsarel.VI.App.Common.Resources;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing
{
    /// <summary>
    /// The serialized keys are kernelSize, kernelShape, isSeparateKernels, kernelSizeX and
    /// kernelSizeY. All five are written whichever kernel mode is active.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ClosingScoreMapProcessingParameter : ScoreMapProcessingParameter
    {
        #region 変数定義

        /// <summary>クロージングに使用するカーネルサイズ</summary>
        private int _KernelSize;

        /// <summary>クロージングに使用するカーネルの形状</summary>
        private KernelShape _KernelShape;

        /// <summary>異なるサイズのカーネルを定義するかを表す値</summary>
        private bool _IsSeparateKernels;

        /// <summary>X方向に分けてクロージングに使用するカーネルサイズ</summary>
        private int _KernelSizeX;

        /// <summary>Y方向に分けてクロージングに使用するカーネルサイズ</summary>
        private int _KernelSizeY;

        #endregion

        #region プロパティ定義

        /// <summary>クロージングに使用するカーネルサイズを取得または設定する</summary>
        [DataMember(Name = "kernelSize")]
        public int KernelSize
        {
            get { return _KernelSize; }
            set
            {
                _KernelSize = value;
                // Any int is stored, including even, zero or negative sizes. The write happens
                // before the notification, so a handler reading KernelSize gets the new value.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>クロージングに使用するカーネルの形状を取得または設定する</summary>
        [DataMember(Name = "kernelShape")]
        public KernelShape KernelShape
        {
            get { return _KernelShape; }
            set
            {
                _KernelShape = value;
                // Any KernelShape value is stored as given and followed by one notification.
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
                // Switching this flag leaves KernelSize, KernelSizeX and KernelSizeY untouched.
                // Setting it to true after KernelSizeX was set to 5 keeps 5 ready for use.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>X方向に分けてクロージングに使用するカーネルサイズを取得または設定する</summary>
        [DataMember(Name = "kernelSizeX")]
        public int KernelSizeX
        {
            get { return _KernelSizeX; }
            set
            {
                _KernelSizeX = value;
                // The per-axis sizes are stored independently of KernelSize and of each other,
                // with no check that they match or are odd.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>Y方向に分けてクロージングに使用するカーネルサイズを取得または設定する</summary>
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
        public ClosingScoreMapProcessingParameter(int number) : base(ScoreMapProcessingMethod.Closing, number)
        {
            // Defaults are a 3 by 3 rectangle with the single-size mode, and the per-axis sizes
            // are also 3. Writing the fields directly avoids notifications during construction.
            this._KernelSize = 3; 
            this._KernelShape = KernelShape.Rectangle;
            this._IsSeparateKernels = false;
            this._KernelSizeX = 3;
            this._KernelSizeY = 3;
        }

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        /// <param name="closingScoreMapProcessing">保存等を行うクロージング</param>
        public ClosingScoreMapProcessingParameter(int number, ClosingScoreMapProcessing closingScoreMapProcessing) : base(ScoreMapProcessingMethod.Closing, number)
        {
            // A null source throws ArgumentNullException before any field is copied.
            if (closingScoreMapProcessing == null)
                throw new ArgumentNullException(MessageResource.CannotProcess + ", " + MessageResource.BecauseNull + ": " + nameof(closingScoreMapProcessing));

            // All five values are copied unchanged from the source, without validation or
            // notification.
            this._KernelSize = closingScoreMapProcessing.KernelSize;
            this._KernelShape = closingScoreMapProcessing.KernelShape;
            this._IsSeparateKernels = closingScoreMapProcessing.IsSeparateKernels;
            this._KernelSizeX = closingScoreMapProcessing.KernelSizeX;
            this._KernelSizeY = closingScoreMapProcessing.KernelSizeY;
        }

        #endregion
    }
}
