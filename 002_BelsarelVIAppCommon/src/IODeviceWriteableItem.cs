/*
 * Pairs an output name with a value for I/O device writing. Both are set once in the constructor
 * and never change, and neither is checked for null.
 */
namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// I/O 機器へ書き出す値 1 件（説明と値）です。
    /// </summary>
    public class IODeviceWriteableItem
    {
        /// <summary>値の説明（出力名）</summary>
        public string ValueDescriptor { get; }

        /// <summary>値（名前の収集ではプロパティ名）</summary>
        public object Value { get; }

        public IODeviceWriteableItem(string valueDescriptor, object value)
        {
            ValueDescriptor = valueDescriptor;
            Value = value;
        }
    }
}
