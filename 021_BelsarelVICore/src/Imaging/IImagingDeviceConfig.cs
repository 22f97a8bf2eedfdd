namespace Belsarel.VI.Core.Imaging
{
    /// <summary>
    /// 撮像デバイスの設定
    /// </summary>
    public interface IImagingDeviceConfig
    {
        /// <summary>
        /// デバイス名（保存した設定とデバイスの対応付けに使う）
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// 表示名
        /// </summary>
        string FriendlyName { get; set; }

        /// <summary>
        /// 撮像のタイムアウト（ミリ秒）
        /// </summary>
        int Timeout { get; set; }
    }
}
