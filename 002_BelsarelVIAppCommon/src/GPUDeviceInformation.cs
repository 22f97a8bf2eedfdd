/*
 * Lists the compute devices available for inference and training, always starting with the CPU
 * entry and adding one "GPU:index" entry per CUDA device that is reported.
 */
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// 推論・学習に使用できるデバイスの情報です。
    /// </summary>
    public static class GPUDeviceInformation
    {
        /// <summary>
        /// Cache that stays null until the first read of AvailableDevices. The first result is kept
        /// even when the GPU query failed, so the query is never retried.
        /// </summary>
        private static IReadOnlyList<string> _AvailableDevices;

        /// <summary>
        /// 使用できるデバイス名の一覧（"CPU" と、CUDA の GPU ごとに "GPU:番号"）。初回の取得結果を保持します。
        /// </summary>
        public static IReadOnlyList<string> AvailableDevices => _AvailableDevices ??= GetAvailableDevices();

        private static IReadOnlyList<string> GetAvailableDevices()
        {
            var devices = new List<string> { DeviceType.CPU.ToString() };
            try
            {
                // Index comes from each device's position in the returned list. For example, two
                // devices give "CPU", "GPU:0" and "GPU:1".
                devices.AddRange(CudaUtils.GetDevicePropList().Select((_, index) => $"{DeviceType.GPU}:{index}"));
            }
            catch (Exception ex)
            {
                // A failed CUDA query is logged as a warning, not rethrown, so callers still
                // receive the CPU entry.
                LogManager.Logger.Warning("Get available GPU device failed.", ex);
            }
            return devices;
        }
    }
}
