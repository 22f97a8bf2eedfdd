/*
 * Lists the capture devices reported by a native library and wraps each one as a DeviceProperty.
 * The constructor loads a native list handle and reads its count. It then fetches entries by index
 * from 0 to count−1, logs each device's name, path and exposure, iris and gain support, and stores
 * them in Items. The handle stays held until Dispose or the finalizer releases it once. A static
 * constructor first routes the native library's log messages into the managed logger.
 */
using Belsarel.VI.Core.Logging;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Belsarel.VI.Core.Imaging.DirectShow
{
    public class DeviceProperties : IDisposable
    {
        public IEnumerable<DeviceProperty> Items { get; private set; }

        /// <summary>
        /// Handle to the native device list. It is zero before loading and after release, which
        /// lets Dispose skip a second release.
        /// </summary>
        private IntPtr _deviceProperties             = IntPtr.Zero;
        /// <summary>
        /// Held in a static field so the delegate stays reachable while native code keeps its
        /// function pointer. The native level is cast to the managed LogLevel by its numeric value,
        /// 0 to 3.
        /// </summary>
        private static NativeMethods.LogCallback s_logProc = (type, message) => LogManager.Logger.Log(new LogEntry((LogLevel)type, message, null), false);

        /// <summary>
        /// Runs once before the first instance is created, so native logging is wired up before
        /// DeviceProperties_Load is called.
        /// </summary>
        static DeviceProperties()
        {
            NativeMethods.Logger_SetLogger(s_logProc);
        }
    
        /// <summary>
        /// 利用可能なデバイス一覧を作成します。
        /// </summary>
        public DeviceProperties()
        {
            _deviceProperties = NativeMethods.DeviceProperties_Load();

            int count = NativeMethods.DeviceProperties_GetAvailableDeviceNum(_deviceProperties);

            var items = new List<DeviceProperty>();
            // If the native count is zero or negative, the loop does not run and Items is an empty
            // list.
            for (int i = 0; i < count; ++i)
            {
                var item = new DeviceProperty(NativeMethods.DeviceProperties_Get(_deviceProperties, i));

                LogManager.Logger.Information($"Device Name: {item.DeviceName}, Device Path: {item.DevicePath}");
                LogManager.Logger.Information($"IsSupportedExposureControl: {item.IsSupportedExposureControl.ToString()}");
                LogManager.Logger.Information($"IsSupportedIrisControl: {item.IsSupportedIrisControl.ToString()}");
                LogManager.Logger.Information($"IsSupportedGainControl: {item.IsSupportedGainControl.ToString()}");

                items.Add(item);
            }

            Items = items;
        }

        private bool _disposed;

        /// <summary>
        /// Both explicit Dispose and the finalizer release the native handle, because it is
        /// unmanaged memory the GC cannot free. The flag makes any later call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (_deviceProperties != IntPtr.Zero)
                {
                    NativeMethods.DeviceProperties_Release(_deviceProperties);
                    _deviceProperties = IntPtr.Zero;
                }

                _disposed = true;
            }
        }

        ~DeviceProperties()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            // The handle is already released at this point, so the finalizer has nothing left to
            // do.
            GC.SuppressFinalize(this);
        }

        private static class NativeMethods
        {
            [DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperties_Load", BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal extern static IntPtr DeviceProperties_Load();

            [DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperties_Release", BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal extern static void DeviceProperties_Release(IntPtr list);

            [DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperties_GetAvailableDeviceNum", BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal extern static int DeviceProperties_GetAvailableDeviceNum(IntPtr list);

            [DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "DeviceProperties_Get", BestFitMapping = false, ThrowOnUnmappableChar = true)]
            internal extern static IntPtr DeviceProperties_Get(IntPtr list, int index);

            [DllImport("Belsarel.VI.Core.Imaging.DirectShow.Native", EntryPoint = "Logger_SetLogger", CharSet = CharSet.Ansi)]
            internal extern static void Logger_SetLogger([MarshalAs(UnmanagedType.FunctionPtr)] LogCallback logger);

            internal enum LogLevel
            {
                Debug,
                Info,
                Warning,
                Error
            }

            /// <summary>
            /// Cdecl and ANSI string marshalling must match how the native library invokes the
            /// callback.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
            internal delegate void LogCallback(LogLevel type, [MarshalAs(UnmanagedType.LPStr)]string message);
        }
    }
}
