/*
 * Base for barcode-reading parameters that tags every instance with RuleBaseType.BarcodeReader
 * when it calls RuleBaseParameter. It also records which reading method the subclass uses.
 * Subclasses such as AztecReaderParameter pass their fixed method and the order number through the
 * protected constructor.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader;

namespace Belsarel.VI.App.Common.RuleBase.BarcodeReader
{
    /// <summary>
    /// バーコード認識で使うパラメータです。
    /// </summary>
    [Serializable()]
    [DataContract()]
    abstract public class BarcodeReaderParameter : RuleBaseParameter
    {
        #region 変数
        private BarcodeReaderMethod _BarcodeReaderMethod;
        #endregion

        #region プロパティ
        /// <summary>
        /// バーコード認識方法。
        /// </summary>
        [DataMember(Name = "barcodeReaderMethod")]
        public BarcodeReaderMethod BarcodeReaderMethod
        {
            get { return this._BarcodeReaderMethod; }
            // The setter is private and raises no update event, so outside code cannot change the
            // method after the constructor has set it.
            private set { this._BarcodeReaderMethod = value; }
        }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// バーコード認識方法、前のバーコード認識までの順序番号を指定して、バーコード認識パラメータを初期化します。
        /// </summary>
        /// <param name="barcodeReaderMethod">バーコード認識方法</param>
        /// <param name="number">前のバーコード認識までの順序番号</param>
        protected BarcodeReaderParameter(BarcodeReaderMethod barcodeReaderMethod, int number) : base(RuleBaseType.BarcodeReader, number)
        {
            this._BarcodeReaderMethod = barcodeReaderMethod;
        }
        #endregion
    }
}
