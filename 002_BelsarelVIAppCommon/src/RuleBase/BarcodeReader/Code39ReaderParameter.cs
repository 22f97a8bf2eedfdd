/*
 * Holds the settings of one Code39 reader rule: a Number given to the base class together with
 * BarcodeReaderMethod.Code39, an optional resize size, and a completion flag.
 * BarcodeReaderParameterList turns these two values into a Code39Reader, and turns them back
 * again. The property setters store their value first and then invoke the inherited
 * UpdateRuleBaseParameterEventArgs handler with the rule type and this instance. The constructors
 * assign fields only.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader;

namespace Belsarel.VI.App.Common.RuleBase.BarcodeReader
{
    /// <summary>
    /// Code39リーダのルールベースパラメータクラスです。
    /// </summary>
    [Serializable]
    [DataContract]
    public class Code39ReaderParameter : BarcodeReaderParameter
    {
        /// <summary>
        /// Code39リーダのルールベースパラメータクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="number">番号</param>
        public Code39ReaderParameter(int number) : base(BarcodeReaderMethod.Code39, number)
        {
            // When only a number is passed, ResizeSize starts as null and IsFinish starts as
            // false.
            _ResizeSize = null;
            _IsFinish = false;
        }

        /// <summary>
        /// Code39リーダのルールベースパラメータクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="number">番号</param>
        /// <param name="resizeSize">画像サイズ変更</param>
        /// <param name="isFinish">完了フラグ</param>
        public Code39ReaderParameter(int number, int? resizeSize, bool isFinish) : base(BarcodeReaderMethod.Code39, number)
        {
            _ResizeSize = resizeSize;
            _IsFinish = isFinish;
        }

        /// <summary>
        /// The value is nullable: null stands for no resize size and is passed to the reader
        /// unchanged.
        /// </summary>
        private int? _ResizeSize;
        private bool _IsFinish;

        /// <summary>
        /// 画像サイズ変更を取得、設定します。
        /// </summary>
        [DataMember(Name = "resizeSize")]
        public int? ResizeSize
        {
            get => _ResizeSize;
            set
            {
                _ResizeSize = value;
                // The handler is invoked only when one is attached, and it is invoked after the
                // field holds the new value.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this)); 
            }
        }

        /// <summary>
        /// 完了フラグを取得、設定します。
        /// </summary>
        [DataMember(Name = "isFinish")]
        public bool IsFinish
        {
            get => _IsFinish;
            set
            {
                _IsFinish = value;
                // The handler fires on every assignment, even when the flag does not change.
                UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this)); 
            }
        }
    }
}
