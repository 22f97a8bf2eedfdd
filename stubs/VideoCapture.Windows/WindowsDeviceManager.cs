// Stand-in for Belsarel.VI.Core.Imaging.VideoCapture.Windows.WindowsDeviceManager, which enumerates
// the machine's video-capture devices through Windows (not in the code). This one always finds one
// camera, a WindowsDevice whose frames are computed.
namespace Belsarel.VI.Core.Imaging.VideoCapture.Windows
{
    /// <summary>
    /// ビデオキャプチャデバイスを探して保持する
    /// </summary>
    public class WindowsDeviceManager : IDeviceManager
    {
        public IList<IDevice> Devices { get; } = new List<IDevice>();

        /// <summary>
        /// 同時に一台だけ使うか（カメラが一台なのでここでは何も変わらない）
        /// </summary>
        public bool UseSigleDevice { get; set; }

        public void Initialize()
        {
            DisposeDevices();
            Devices.Add(new WindowsDevice(new WindowsDeviceConfig { Name = WindowsDevice.DeviceName }));
        }

        public void Dispose()
        {
            DisposeDevices();
        }

        private void DisposeDevices()
        {
            foreach (var device in Devices)
            {
                device.Dispose();
            }
            Devices.Clear();
        }
    }
}
