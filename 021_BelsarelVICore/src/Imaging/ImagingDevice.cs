/*
 * Base class that keeps a device's settings in their concrete type and takes the device's identity
 * from them. Subclasses implement the capture lifecycle and single capture, and the default
 * MultiCapture is built on repeated Capture calls.
 */
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Imaging
{
    /// <summary>
    /// 撮像デバイスの基底。設定は <see cref="InnerConfig"/> に型付きで持つ
    /// </summary>
    public abstract class ImagingDevice<TConfig> : IImagingDevice where TConfig : class, IImagingDeviceConfig
    {
        protected ImagingDevice(TConfig config)
        {
            InnerConfig = config;
            // Name is copied only here. Later changes to the config's Name, including those made
            // through UpdateConfig, do not change it, and a null config gives a null Name.
            Name = config?.Name;
        }

        protected TConfig InnerConfig { get; private set; }

        /// <summary>
        /// Config returns the same object as InnerConfig, so changes made through either one are
        /// seen by both.
        /// </summary>
        public IImagingDeviceConfig Config => InnerConfig;

        public string Name { get; protected set; }

        /// <summary>
        /// 設定の表示名。なければ名前
        /// </summary>
        public virtual string FriendlyName => string.IsNullOrEmpty(InnerConfig?.FriendlyName) ? Name : InnerConfig.FriendlyName;

        public virtual string SimplifiedName => Name;

        public abstract bool IsStartedCapturing { get; }

        public virtual bool IsSupportedAutoFocus => false;

        /// <summary>
        /// 既定では一種類だけ
        /// </summary>
        public virtual IEnumerable<IImageType> MultiCaptureImageTypes => new[] { new ImageType() };

        public abstract void StartCapturing();

        public abstract void StopCapturing();

        public abstract IImage Capture();

        /// <summary>
        /// 既定では種類ごとに一枚ずつ Capture する（null なら <see cref="MultiCaptureImageTypes"/>）
        /// </summary>
        public virtual Dictionary<IImageType, IImage> MultiCapture(IEnumerable<IImageType> imageTypes)
        {
            // Each image type gets its own Capture call, in enumeration order, and a capture that
            // fails is stored as null. Listing the same type object twice makes ToDictionary
            // throw. The default list builds a new ImageType each time it is read.
            return (imageTypes ?? MultiCaptureImageTypes).ToDictionary(a => a, a => Capture());
        }

        public virtual void UpdateConfig(IImagingDeviceConfig config)
        {
            // A config of a different type throws InvalidCastException. A null config is accepted,
            // and FriendlyName then falls back to Name.
            InnerConfig = (TConfig)config;
        }

        public virtual void UpdateFriendlyName(string friendlyName)
        {
            // Throws NullReferenceException when InnerConfig is null.
            InnerConfig.FriendlyName = friendlyName;
        }

        public void Dispose()
        {
            Dispose(true);
            // Subclasses release their resources by overriding Dispose(bool); the base version
            // does nothing.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
