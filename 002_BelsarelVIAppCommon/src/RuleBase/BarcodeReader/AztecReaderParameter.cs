/*
 * Holds the settings for an Aztec barcode-reading step: an optional resize size and a flag for
 * whether the step also returns its result. The base constructor fixes the method to
 * BarcodeReaderMethod.Aztec and passes the order number up the chain. Each property setter stores
 * its value and then raises UpdateRuleBaseParameterEventArgs with the rule type and this object,
 * so listeners see every assignment made through a property. The constructors write the fields
 * directly and raise nothing.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader;

namespace Belsarel.VI.App.Common.RuleBase.BarcodeReader
{
    /// <summary>
    /// ArtecReader によるバーコード認識用パラメータです。
    /// </summary>
    [Serializable()]
    [DataContract()]
    public class AztecReaderParameter : BarcodeReaderParameter
    {
        #region 変数
        /// <summary>
        /// Null means no resize size is given, and the first constructor starts it at null.
        /// </summary>
        private int? _ResizeSize;
        /// <summary>
        /// 結果の返却も行うかどうか。
        /// </summary>
        private bool _IsFinish;
        #endregion

        #region プロパティ
        [DataMember(Name = "resizeSize")]
        public int? ResizeSize
        {
            get { return this._ResizeSize; }
            set
            {
                this._ResizeSize = value;
                // The ?. skips the call when no handler is attached. The event fires even when the
                // new value equals the old one, since there is no equality check.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        [DataMember(Name = "isFinish")]
        public bool IsFinish 
        {
            get { return this._IsFinish; }
            set
            {
                this._IsFinish = value;
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// 前のバーコード認識までの順序番号を指定して、ArtecReader によるバーコード画像処理用パラメータを初期化します。
        /// </summary>
        /// <param name="number">前の画像までの順序番号</param>
        public AztecReaderParameter(int number)
        : base(BarcodeReaderMethod.Aztec, number)
        {
            // Defaults are no resize size and IsFinish false.
            this._ResizeSize = null;
            this._IsFinish = false;
        }

        /// <summary>
        /// 前の画像までの順序番号、大きさの変更、返却を行うかどうかを指定して、ArtecReader によるバーコード画像処理用パラメータを初期化します。
        /// </summary>
        /// <param name="number">前の画像までの順序番号</param>
        /// <param name="resizeSize">大きさ</param>
        /// <param name="isFinish">結果の返却も行うかどうか</param>
        public AztecReaderParameter(int number, int? resizeSize, bool isFinish)
        : base(BarcodeReaderMethod.Aztec, number)
        {
            // Fields are set directly, so building the object raises no update event.
            this._ResizeSize = resizeSize;
            this._IsFinish = isFinish;
        }
        #endregion
    }
}
