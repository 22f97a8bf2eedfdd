/*
 * A device whose start and stop only switch a flag. Capture logs an error naming the device and
 * its folder and returns null, so the inherited MultiCapture maps every image type to null.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Imaging.Plugin
{
    /// <summary>
    /// プラグインから画像を読み込むデバイス。プラグインを読み込む仕組みはコードにないため、
    /// 撮像はエラーを記録して null を返す
    /// </summary>
    public class PluginImagingDevice : ImagingDevice<PluginImagingDeviceConfig>
    {
        private bool isStartedCapturing;

        /// <param name="appDataDirectory">アプリケーションデータのフォルダー（プラグインの置き場所）</param>
        public PluginImagingDevice(PluginImagingDeviceConfig config, string appDataDirectory) : base(config)
        {
            AppDataDirectory = appDataDirectory;
        }

        public string AppDataDirectory { get; }

        public override bool IsStartedCapturing => isStartedCapturing;

        /// <summary>
        /// Only the flag changes, so the device reports that it is capturing even though nothing is
        /// captured.
        /// </summary>
        public override void StartCapturing() => isStartedCapturing = true;

        public override void StopCapturing() => isStartedCapturing = false;

        public override IImage Capture()
        {
            // The error is logged whether or not capturing has been started.
            LogManager.Logger.Error("no plugin to capture from : " + Name + " (" + AppDataDirectory + ")");
            return null;
        }
    }
}
