/*
 * Discovers Keyence cameras through the KGL library and exposes each one as an imaging device in
 * Devices. Initialize runs a bundled helper executable, initializes KGL, clears any earlier
 * devices and system, and then enumerates what KGL finds. Each found device is wrapped with a
 * config whose DeviceId is its enumeration index. Devices are stopped and disposed before the KGL
 * system is disposed, both here and in Dispose.
 */
using Keyence.NET;
using Belsarel.VI.Core.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace Belsarel.VI.Core.Imaging.Keyence
{
    public class KeyenceImagingDeviceManager : IImagingDeviceManager, IDisposable
    {
        public IList<IImagingDevice> Devices { get; private set; } = new List<IImagingDevice>();
        private KglSystem _kglSystem;
        /// <summary>
        /// Resolved once, from the folder of the executing assembly, so the helper must ship in an
        /// opto subfolder next to this library.
        /// </summary>
        private readonly static string OptoCrevisSetdirPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "opto", "CrevisSetdir.exe");
        private bool _isDisposed;

        public KeyenceImagingDeviceManager()
        {

        }

        public void Initialize()
        {
            try
            {
                // optoコマンドCrevisSetdir.exeを実行
                ExecuteCrevisSetdir();

                // KGL初期化
                KglSystem.initialize();

                // Releases any system from an earlier Initialize call before replacing it; its
                // devices use it, so they are released first.
                ReleaseResources();
                _kglSystem?.Dispose();
                _kglSystem = new KglSystem();

                // GigE接続機器を探索
                KglResult findRes = _kglSystem.find();
                // A failed find is only logged, and enumeration still uses whatever getDeviceCount
                // reports.
                if (findRes != KglResult.KGL_SUCCESS)
                {
                    LogManager.Logger.Error($"{nameof(_kglSystem)}.{nameof(KglSystem.find)}に失敗しました。", null, false);
                }

                //接続されている機器を列挙して表示
                uint count = _kglSystem.getDeviceCount();
                if (count == 0)
                {
                    LogManager.Logger.Warning($"{nameof(_kglSystem)} デバイスがみつかりませんでした。", null);
                }
                // Example: a count of 3 yields devices with DeviceId 0, 1 and 2, added in KGL's
                // order, all configured as ModelType.VJ.
                for (uint i = 0; i < count; ++i)
                {
                    // 機器情報取得
                    KglDeviceInfo deviceInfo = _kglSystem.getDeviceInfo(i);
                    KeyenceImagingDeviceConfig config = new KeyenceImagingDeviceConfig(ModelType.VJ)
                    {
                        DeviceId = i
                    };
                    KeyenceImagingDevice device = new KeyenceImagingDevice(config, deviceInfo);
                    Devices.Add(device);
                }


            }
            catch (Exception e)
            {
                LogManager.Logger.Error($"{nameof(KeyenceImagingDeviceManager)}の初期化に失敗しました。", e, false);
                // Rethrowing with a bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        // opto製のコマンドCrevisSetdir.exeを実行する
        private void ExecuteCrevisSetdir()
        {
            using (Process process = new Process())
            {
                process.StartInfo.FileName = OptoCrevisSetdirPath;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.UseShellExecute = false;
                process.Start();
                // Waits with no timeout, and a nonzero exit aborts Initialize before KGL is
                // initialized.
                process.WaitForExit();

                if (process.ExitCode != 0)
                {
                    throw new ApplicationException("CrevisSetdirの実行に失敗しました。");
                }
            }
        }

        private void ReleaseResources()
        {
            foreach (IImagingDevice item in Devices)
            {
                // A device that does not implement IDisposable makes this cast throw, and only
                // KeyenceImagingDevice instances are stopped before disposal.
                IDisposable disposable = (IDisposable)item;
                if (disposable is KeyenceImagingDevice keyenceDevice)
                {
                    keyenceDevice.StopCapturing();
                }
                disposable.Dispose();
            }
            Devices.Clear();
        }

        protected virtual void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls no-ops.
            if (_isDisposed)
                return;

            // マネージド状態を破棄します (マネージド オブジェクト)
            ReleaseResources();

            _kglSystem?.Dispose();

            _isDisposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
