/*
 * Contract for a capture device. It covers the device's identity and settings, starting and
 * stopping capture, single or per-type capture, and updating the settings.
 */
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Imaging
{
    /// <summary>
    /// 撮像デバイス。StartCapturing の後、Capture を呼ぶたびに一枚撮る
    /// </summary>
    public interface IImagingDevice : IDisposable
    {
        /// <summary>
        /// In ImagingDevice, Name is copied from the config's Name, and FriendlyName falls back to
        /// Name when the config has none.
        /// </summary>
        string Name { get; }

        string FriendlyName { get; }

        /// <summary>
        /// 接続先などを含まない簡略化した名前（名前が変わったデバイスの移行に使う）
        /// </summary>
        string SimplifiedName { get; }

        IImagingDeviceConfig Config { get; }

        /// <summary>
        /// PluginImagingDevice reports true after StartCapturing until StopCapturing is called.
        /// </summary>
        bool IsStartedCapturing { get; }

        bool IsSupportedAutoFocus { get; }

        /// <summary>
        /// 一度に撮れる画像の種類
        /// </summary>
        IEnumerable<IImageType> MultiCaptureImageTypes { get; }

        void StartCapturing();

        void StopCapturing();

        /// <summary>
        /// 一枚撮る。撮れなければ null
        /// </summary>
        IImage Capture();

        /// <summary>
        /// 指定した種類ごとに撮る
        /// </summary>
        Dictionary<IImageType, IImage> MultiCapture(IEnumerable<IImageType> imageTypes);

        /// <summary>
        /// Replaces the whole config. ImagingDevice casts the new config to its own config type, so
        /// a config of another type throws.
        /// </summary>
        void UpdateConfig(IImagingDeviceConfig config);

        void UpdateFriendlyName(string friendlyName);
    }
}
