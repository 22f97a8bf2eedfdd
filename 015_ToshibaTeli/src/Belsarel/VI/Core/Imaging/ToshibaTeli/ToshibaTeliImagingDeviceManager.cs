/*
 * Finds and wraps Toshiba Teli cameras through a native device-manager library. Once per process,
 * the static constructor scans PATH for the camera install directory and registers it as a DLL
 * search path. It also records the standard extension driver location, if that driver exists.
 * Initialize then creates a native manager handle, starts it, and builds one
 * ToshibaTeliImagingDevice per native device index. Those devices share the manager's handle,
 * which is why teardown disposes every device before the handle is released.
 */
using Belsarel.VI.Core.Logging;
using System;
using System.Collections.Generic;
using System.IO;

namespace Belsarel.VI.Core.Imaging.ToshibaTeli
{
    public class ToshibaTeliImagingDeviceManager : IDisposable
    {
        /// <summary>
        /// Native entry points. Every call except DeviceManagerCreate takes the handle that
        /// DeviceManagerCreate returned.
        /// </summary>
        private static class DeviceManagerNative
        {
            [System.Runtime.InteropServices.DllImport("Belsarel.VI.Core.Imaging.ToshibaTeli.Native", EntryPoint = "DeviceManager_Create", BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern nint DeviceManagerCreate();

            [System.Runtime.InteropServices.DllImport("Belsarel.VI.Core.Imaging.ToshibaTeli.Native", EntryPoint = "DeviceManager_Release", BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void DeviceManagerRelease(nint pDeviceManager);

            [System.Runtime.InteropServices.DllImport("Belsarel.VI.Core.Imaging.ToshibaTeli.Native", EntryPoint = "DeviceManager_Initialize", BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void DeviceManagerInitialize(nint pDeviceManager);

            [System.Runtime.InteropServices.DllImport("Belsarel.VI.Core.Imaging.ToshibaTeli.Native", EntryPoint = "DeviceManager_GetDeviceNum", BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int DeviceManagerGetDeviceNum(nint pDeviceManager);

            [System.Runtime.InteropServices.DllImport("Belsarel.VI.Core.Imaging.ToshibaTeli.Native", EntryPoint = "DeviceManager_GetDeviceNameBufferLength", BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern int DeviceManagerGetDeviceNameBufferLength(nint pDeviceManager, int iDevice);

            [System.Runtime.InteropServices.DllImport("Belsarel.VI.Core.Imaging.ToshibaTeli.Native", EntryPoint = "DeviceManager_GetDeviceName", BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal static extern void DeviceManagerGetDeviceName(nint pDeviceManager, int iDevice, byte[] m_pszName);
        }

        /// <summary>
        /// Filled by FindAllDevices and emptied by DoDispose. An entry's position matches the
        /// native index it was built with.
        /// </summary>
        public IList<ToshibaTeliImagingDevice> Devices { get; private set; } = new List<ToshibaTeliImagingDevice>();


        /// <summary>
        /// nint.Zero means no native manager is currently held.
        /// </summary>
        private nint _DeviceManager = nint.Zero;

        private bool _IsDisposed;

        /// <summary>
        /// Runs once, before the type is first used. Any exception is logged and swallowed, so
        /// later calls still go ahead without the search paths.
        /// </summary>
        static ToshibaTeliImagingDeviceManager()
        {
            LogManager.Logger.Information("ToshibaTeliImagingDeviceManager 开始初始化……");

            try
            {
                var value = Environment.GetEnvironmentVariable("PATH");
                foreach (var pathItem in value.Split(';'))
                {
                    // An entry matches when it contains both substrings, ignoring case. If several
                    // matching entries have the driver, the last one sets ConfigApplicationPath.
                    if (pathItem.IndexOf("ToshibaTeliCamera", StringComparison.OrdinalIgnoreCase) != -1
                        && pathItem.IndexOf("bin", StringComparison.OrdinalIgnoreCase) != -1
                        )
                    {
                        LogManager.Logger.Information("环境变量中包含东芝摄像机安装目录：" + pathItem);
                        DeviceEnvironment.AddDllSearchPath(pathItem);

                        // The path goes three levels up from the PATH entry, then into
                        // Runtime\x64. For example, D:\A\B\C\bin resolves to
                        // D:\A\Runtime\x64\StandardExtensionDriver.dll once GetFullPath collapses
                        // the "..".
                        var sxddl = Path.Combine(pathItem, @"..\..\..\Runtime\x64\StandardExtensionDriver.dll");
                        sxddl = Path.GetFullPath(sxddl);
                        if (File.Exists(sxddl))
                        {
                            LogManager.Logger.Information("存在标准驱动扩展Dll：" + sxddl);

                            ToshibaTeliImagingDeviceConfig.ConfigApplicationPath = sxddl;
                        }
                    }
                }


                // PATH is read before and after RegisterLogger, and both values are passed to
                // MergeEnvironmentPath. That way any PATH change made during the call is handed
                // over.
                var envPath1 = Environment.GetEnvironmentVariable("PATH");
                LoggerBridge.RegisterLogger();
                var envPath2 = Environment.GetEnvironmentVariable("PATH");
                DeviceEnvironment.MergeEnvironmentPath(envPath1, envPath2);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Information("ToshibaTeliImagingDeviceManager 初始化发生错误。", ex);
            }
        }

        /// <summary>
        /// Safe to call again: DoDispose first drops earlier devices and the earlier handle. The
        /// native manager must be created and initialized before devices are enumerated.
        /// </summary>
        public void Initialize()
        {
            DoDispose();

            _DeviceManager = DeviceManagerNative.DeviceManagerCreate();
            var envPath1 = Environment.GetEnvironmentVariable("PATH");
            // PATH is snapshotted around this native call for the same merge used in the static
            // constructor.
            DeviceManagerNative.DeviceManagerInitialize(_DeviceManager);
            var envPath2 = Environment.GetEnvironmentVariable("PATH");
            DeviceEnvironment.MergeEnvironmentPath(envPath1, envPath2);

            FindAllDevices();
        }

        /// <summary>
        /// Devices are disposed before the handle is released because each one was given that
        /// handle. Null entries are skipped.
        /// </summary>
        private void DoDispose()
        {
            foreach (var device in Devices)
            {
                device?.Dispose();
            }
            Devices.Clear();

            if (_DeviceManager != nint.Zero)
            {
                DeviceManagerNative.DeviceManagerRelease(_DeviceManager);
                _DeviceManager = nint.Zero;
            }
        }

        private void FindAllDevices()
        {
            var deviceNum = DeviceManagerNative.DeviceManagerGetDeviceNum(_DeviceManager);
            for (int i = 0; i < deviceNum; i++)
            {
                // The name buffer is sized by the native side for device i. Trailing NULs are
                // trimmed after ASCII decoding, so bytes "CAM1\0\0" become "CAM1".
                var nameBufLen = DeviceManagerNative.DeviceManagerGetDeviceNameBufferLength(_DeviceManager, i);
                byte[] name = new byte[nameBufLen];
                DeviceManagerNative.DeviceManagerGetDeviceName(_DeviceManager, i, name);
                var deviceName = System.Text.Encoding.ASCII.GetString(name);
                deviceName = deviceName.TrimEnd('\0');

                var cfg = new ToshibaTeliImagingDeviceConfig { Name = deviceName };
                // Each device gets its native index and the shared manager handle.
                Devices.Add(new ToshibaTeliImagingDevice(cfg, i, _DeviceManager));
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeat calls no-ops, so the finalizer and Dispose together release
            // the native handle at most once.
            if (!_IsDisposed)
            {
                DoDispose();

                _IsDisposed = true;
            }
        }

        ~ToshibaTeliImagingDeviceManager()
        {
            // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(disposing: false);
        }

        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(disposing: true);
            // Cleanup has already run here, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }
    }
}
