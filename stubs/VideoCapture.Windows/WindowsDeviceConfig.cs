// Stand-in for Belsarel.VI.Core.Imaging.VideoCapture.Windows.WindowsDeviceConfig, the settings of a
// Windows (Media Foundation) video-capture device, whose assembly is not in the code.
namespace Belsarel.VI.Core.Imaging.VideoCapture.Windows
{
    /// <summary>
    /// USB カメラ（ビデオキャプチャデバイス）の設定
    /// </summary>
    [DataContract]
    public class WindowsDeviceConfig : ImagingDeviceConfig
    {
    }
}
