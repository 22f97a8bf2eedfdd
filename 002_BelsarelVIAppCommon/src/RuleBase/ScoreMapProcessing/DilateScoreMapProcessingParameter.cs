/*
 * Holds the dilation settings for one score map processing step as a serializable parameter
 * object. It keeps a single kernel size, a kernel shape, a flag for separate X and Y sizes, and
 * the two per-axis sizes. Values start from defaults or are copied from a
 * DilateScoreMapProcessing. Each property setter stores its value and then calls the base class's
 * UpdateRuleBaseParameterEventArgs handler with the rule base type and this object.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;
using Belsarel.VI.App.Common.Resources;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing
{
    /// <summary>
    /// The DataMember names are the persisted keys, and they match those used by the closing and
    /// erode parameters. All five values are serialized regardless of IsSeparateKernels.
    /// </summary>
    [Serializable]
    [DataContract]
    public class DilateScoreMapProcessingParameter : ScoreMapProcessingParameter
    {
        #region 変数定義

        /// <summary>膨張化に使用するカーネルサイズ</summary>
        private int _KernelSize;

        /// <summary>膨張化に使用するカーネルの形状</summary>
        private KernelShape _KernelShape;

        /// <summary>異なるサイズのカーネルを定義するかを表す値</summary>
        private bool _IsSeparateKernels;

        /// <summary>X方向に分けて膨張化に使用するカーネルサイズ</summary>
        private int _KernelSizeX;

        /// <summary>Y方向に分けて膨張化に使用するカーネルサイズ</summary>
        private int _KernelSizeY;

        #endregion

        #region プロパティ定義

        /// <summary>膨張化に使用するカーネルサイズを取得または設定する</summary>
        [DataMember(Name = "kernelSize")]
        public int KernelSize
        {
            get { return _KernelSize; }
            set
            {
                _KernelSize = value;
                // No range or parity check is made, so a size such as 4 or 0 is stored. The
                // handler is called after the write and sees the new size.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>膨張化に使用するカーネルの形状を取得または設定する</summary>
        [DataMember(Name = "kernelShape")]
        public KernelShape KernelShape
        {
            get { return _KernelShape; }
            set
            {
                _KernelShape = value;
                // The shape is stored as given, and the one notification that follows carries this
                // object.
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
                // Only the flag changes. The single and per-axis sizes keep their values, so
                // toggling back and forth loses nothing.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>X方向に分けて膨張化に使用するカーネルサイズを取得または設定する</summary>
        [DataMember(Name = "kernelSizeX")]
        public int KernelSizeX
        {
            get { return _KernelSizeX; }
            set
            {
                _KernelSizeX = value;
                // KernelSizeX and KernelSizeY are stored separately from KernelSize. Setting X to
                // 7 leaves Y and KernelSize at their previous values.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>Y方向に分けて膨張化に使用するカーネルサイズを取得または設定する</summary>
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
        public DilateScoreMapProcessingParameter(int number) : base(ScoreMapProcessingMethod.Dilate, number)
        {
            // Defaults are a 3 by 3 rectangular kernel in single-size mode, with per-axis sizes
            // also at 3. The fields are set directly, so no notification fires while constructing.
            this._KernelSize = 3;
            this._KernelShape = KernelShape.Rectangle;
            this._IsSeparateKernels = false;
            this._KernelSizeX = 3;
            this._KernelSizeY = 3;
        }

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        /// <param name="dilateScoreMapProcessing">保存等を行う膨張化</param>
        public DilateScoreMapProcessingParameter(int number, DilateScoreMapProcessing dilateScoreMapProcessing) : base(ScoreMapProcessingMethod.Dilate, number)
        {
            // A null source is rejected before anything is copied.
            if (dilateScoreMapProcessing == null)
                throw new ArgumentNullException(MessageResource.CannotProcess + ", " + MessageResource.BecauseNull + ": " + nameof(dilateScoreMapProcessing));

            // The source's five values are copied as they are, without validation or notification.
            this._KernelSize = dilateScoreMapProcessing.KernelSize;
            this._KernelShape = dilateScoreMapProcessing.KernelShape;
            this._IsSeparateKernels = dilateScoreMapProcessing.IsSeparateKernels;
            this._KernelSizeX = dilateScoreMapProcessing.KernelSizeX;
            this._KernelSizeY = dilateScoreMapProcessing.KernelSizeY;
        }

        #endregion
    }
}
