namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// I/O 機器へ書き出せる値を示す属性です。<see cref="ObjectExtensions"/> が収集します。
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Interface)]
    public class IODeviceWriteableAttribute : Attribute
    {
        /// <summary>値の説明（出力名）</summary>
        public string ValueDescriptor { get; set; }
    }
}
