namespace Belsarel.VI.Core.Imaging
{
    /// <summary>
    /// 接続されているデバイスを探して保持する
    /// </summary>
    public interface IImagingDeviceManager
    {
        /// <summary>
        /// <see cref="Initialize"/> で見つかったデバイス
        /// </summary>
        IList<IImagingDevice> Devices { get; }

        /// <summary>
        /// デバイスを探す
        /// </summary>
        void Initialize();
    }
}
