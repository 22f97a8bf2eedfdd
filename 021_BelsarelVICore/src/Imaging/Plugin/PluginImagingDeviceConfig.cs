namespace Belsarel.VI.Core.Imaging.Plugin
{
    /// <summary>
    /// プラグインから画像を読み込むデバイスの設定
    /// </summary>
    [DataContract]
    public class PluginImagingDeviceConfig : ImagingDeviceConfig
    {
    }
}
