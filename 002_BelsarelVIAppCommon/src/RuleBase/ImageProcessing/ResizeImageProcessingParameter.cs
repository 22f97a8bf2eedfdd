/*
 * Holds the settings for an image-resize step: an optional target size and a ResizeMode. The
 * default constructor leaves the size null and selects ResizeMode.KeepAspectRatio. The copy
 * constructor takes both values from a core ResizeImageProcessing object, and both constructors
 * tag the base with ImageProcessingMethod.Resize and the order number. Assigning either property
 * afterwards stores the value and raises UpdateRuleBaseParameterEventArgs.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
    /// <summary>
    /// 画像サイズ変更による画像処理用パラメータです。
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class ResizeImageProcessingParameter : ImageProcessingParameter
    {
        #region 変数
        /// <summary>
        /// The size is nullable, and null, the default, means no size is set. Zero or negative
        /// values are not rejected here.
        /// </summary>
        private int? _ResizeSize;
        private ResizeMode _ResizeMode;
        #endregion

        #region プロパティ
        [DataMember(Name = "resizeSize")]
        public int? ResizeSize 
        {
            get { return this._ResizeSize; }
            set
            {
                this._ResizeSize = value;
                // The event is raised even when the size is set to null or to its current value.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        [DataMember(Name = "resizeMode")]
        public ResizeMode ResizeMode
        {
            get { return this._ResizeMode; }
            set
            {
                this._ResizeMode = value;
                // Changing the mode leaves ResizeSize as it is, so a null size stays null.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 前の画像までの順序番号を指定して、画像サイズ変更による画像処理用パラメータを初期化します。
        /// </summary>
        /// <param name="number">前の画像までの順序番号</param>
        public ResizeImageProcessingParameter(int number)
        : base(Core.Prediction.Image.RuleBase.ImageProcessing.ImageProcessingMethod.Resize, number)
        {
            // Fields are assigned directly, so construction raises no update event.
            this._ResizeSize = null;
            this._ResizeMode = ResizeMode.KeepAspectRatio;
        }

        /// <summary>
        /// 前の画像までの順序番号、画像サイズ変更による画像処理を指定して、画像サイズ変更による画像処理用パラメータを初期化します。
        /// </summary>
        /// <param name="number">前の画像までの順序番号</param>
        /// <param name="resizeImageProcessing">画像サイズ変更による画像処理</param>
        /// <exception cref="ArgumentNullException"><paramref name="resizeImageProcessing"/>が、Null参照です。</exception>
        public ResizeImageProcessingParameter(int number, Core.Prediction.Image.RuleBase.ImageProcessing.ResizeImageProcessing resizeImageProcessing)
        : base(Core.Prediction.Image.RuleBase.ImageProcessing.ImageProcessingMethod.Resize, number)
        {
            // Rejects a null source before reading its ResizeSize and ResizeMode.
            if (resizeImageProcessing == null)  throw new ArgumentNullException("resizeImageProcessing");

            this._ResizeSize = resizeImageProcessing.ResizeSize;
            this._ResizeMode = resizeImageProcessing.ResizeMode;
        }
        #endregion
    }
}
