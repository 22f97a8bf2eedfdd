using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Imaging.Sony;

/// <summary>
/// This manager is responsible for capturing PC imaging devices and holding them.
/// </summary>
public class SonyImagingDeviceManager : IDisposable
{
    /// <inheritdoc cref="IDisposable"/>
    ~SonyImagingDeviceManager() => Dispose(disposing: false);

    /// <summary>
    /// Available imaging devices on the current PC.
    /// </summary>
    public IEnumerable<SonyImagingDevice> AvailableDevices => _devices;

    /// <summary>
    /// Setup the logger.
    /// </summary>
    static SonyImagingDeviceManager() => LoggerBootstrap.Register();

    /// <inheritdoc cref="IDisposable"/>
    private bool _disposed;

    /// <summary>
    /// The out path for Sony devices.
    /// </summary>
    private string _outPath = string.Empty;

    /// <summary>
    /// Temporary handle to device manager for temporarily capturing devices from the current PC.
    /// </summary>
    private IntPtr _manager = IntPtr.Zero;

    /// <summary>
    /// The devices captured to control and use their imaging functionalities.
    /// </summary>
    private readonly List<SonyImagingDevice> _devices = new();

    /// <summary>
    /// Setup this manager.
    /// </summary>
    public SonyImagingDeviceManager()
    {
        // Bind events.
        AppDomain.CurrentDomain.ProcessExit += OnProcessExit;
        // Subscribing to these static events keeps this instance reachable, so the finalizer
        // cannot run until Dispose unhooks both handlers.
        AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
    }

    /// <summary>
    /// When the process exit.
    /// </summary>
    /// <param name="sender"> The target sender of this event passed. </param>
    /// <param name="e"> The parameter passed for this event. </param>
    private void OnProcessExit(object? sender, EventArgs e)
    {
        // Dispose is guarded by _disposed, so reaching it here after an explicit Dispose or the
        // unhandled-exception path does nothing.
        LogManager.Logger.Information($@"App domain process exit.");

        // Dispose.
        Dispose();
    }

    /// <summary>
    /// When an unhandled exception is uncaught.
    /// </summary>
    /// <param name="sender"> The target sender of this event passed. </param>
    /// <param name="e"> The parameter passed for this event. </param>
    private void OnUnhandledException(object? sender, UnhandledExceptionEventArgs e)
    {
        // Releases native handles and the temporary folder before the process goes down on an
        // uncaught error.
        LogManager.Logger.Error($@"App domain process unhandled exception.");

        // Dispose.
        Dispose();
    }

    /// <summary>
    /// Initialize this manager.
    /// </summary>
    public void Initialize()
    {
        // Release the previously captured devices.
        DisposeDevices();

        // Create out path to save image, and not release since the Imaging.Sony will use the path and release the directory.
        _outPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        // Each Initialize gets a fresh random folder, so a reinitialisation never reuses the one
        // DisposeDevices just deleted.
        Directory.CreateDirectory(_outPath);

        // Set only after every device is added; any exception or early return leaves it false, and
        // the finally removes the folder.
        bool isOk = false;
        try
        {
            // Create the manager.
            _manager = NativeMethods.DeviceManager_Create(_outPath);

            // Initialize the manager.
            if (!NativeMethods.DeviceManager_Initialize(_manager))
            {
                // The devices were not found.
                LogManager.Logger.Information($@"Failed to initialize the manager.");
                // An early return here or at the zero-count check counts as not done: the folder
                // is deleted and _outPath cleared, while _manager stays set until the next
                // DisposeDevices releases it.
                return;
            }

            // Capture the device count.
            int deviceCount = NativeMethods.DeviceManager_GetDeviceNum(_manager);
            // A negative count also adds no devices, because the loop condition fails at once;
            // only zero is logged.
            if (deviceCount == 0)
            {
                // Notify the info and complete.
                LogManager.Logger.Information($@"The device count is 0, no device can be found.");
                return;
            }

            // Capture devices.
            for (int i = 0; i < deviceCount; i++)
            {
                // Create the device.
                var device = NativeMethods.DeviceManager_GetDevice(_manager, i);

                // Get the buffer length for device name.
                int nameBufferLength = NativeMethods.Device_GetDeviceNameBufferLength(device);
                // The buffer is sized by the native side, so the name may carry trailing NUL
                // padding.
                byte[] nameBuffer = new byte[nameBufferLength];
                NativeMethods.Device_GetDeviceName(device, nameBuffer);
                // ASCII decoding turns any byte above 0x7F into '?'.
                var name = Encoding.ASCII.GetString(nameBuffer);
                // Removes all trailing NULs, e.g. 8 bytes "CAM1" plus 4 NULs becomes "CAM1"; an
                // interior NUL is kept.
                name = name.TrimEnd('\0');

                // Create the config.
                var config = new SonyImagingDeviceConfig()
                {
                    Name = name
                };

                // Add to the list.
                _devices.Add(new SonyImagingDevice(config, device));
            }

            // The all processes are done.
            isOk = true;
        }
        finally
        {
            // If not done, release the out path directory.
            if (!isOk)
            {
                // Failures are logged, not thrown, because an exception from a finally block would
                // replace the one that caused the cleanup.
                if (Directory.Exists(_outPath))
                {
                    // Release the out path.
                    try
                    {
                        Directory.Delete(_outPath, recursive: true);
                    }
                    catch (Exception ex)
                    {
                        LogManager.Logger.Error(@"Failed to release directory.", ex);
                    }
                }

                // Release for the next time.
                _outPath = string.Empty;
            }
        }
    }

    /// <summary>
    /// Check whether the device could be accessed or not.
    /// </summary>
    /// <returns> True if the device could be enumerated, otherwise false. </returns>
    private bool IsAccessAllowed()
    {
        try
        {
            LogManager.Logger.Information($@"Starting to check whether the device could be accessed or not.");
            // SetupAPI exists only on Windows; checking first returns false instead of failing on
            // the P/Invoke.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                LogManager.Logger.Warning($@"This feature only work on the Windows.");
                return false;
            }

            // Get the device information.
            Guid GUID_DEVINTERFACE_USB_DEVICE = new("{e4eadbfa-69c3-4b91-8fb5-10a7acdb5f28}");
            // DigcfPresent limits the set to devices attached right now.
            var hDevInfo = NativeMethods.SetupDiGetClassDevs(ref GUID_DEVINTERFACE_USB_DEVICE, IntPtr.Zero, IntPtr.Zero, NativeMethods.DigcfPresent);
            // Failure is reported as INVALID_HANDLE_VALUE (-1); zero is rejected as well.
            if (hDevInfo is 0 or -1)
            {
                LogManager.Logger.Information($@"Failed to setup the devices from, errorCode '{NativeMethods.GetLastError().ToString("X8")}'");
                return false;
            }

            // The finally destroys the list on both the success and failure returns below.
            try
            {
                // Get the first device information.
                NativeMethods.DeviceInfoData devInfo;
                // Size must equal the marshalled struct size or the call is rejected: 4 + 16 + 4 +
                // 8 = 32 bytes on 64-bit, 4 + 16 + 4 + 4 = 28 on 32-bit.
                devInfo = new NativeMethods.DeviceInfoData
                {
                    Size = (uint)Marshal.SizeOf<NativeMethods.DeviceInfoData>()
                };
                // Only index 0 is queried, so true means at least one present device in the set.
                if (NativeMethods.SetupDiEnumDeviceInfo(hDevInfo, 0, ref devInfo) == false)
                {
                    LogManager.Logger.Information($@"Failed to enumerate the device, errorCode '{NativeMethods.GetLastError().ToString("X8")}'");
                    return false;
                }

                // The API was done.
                LogManager.Logger.Information($@"The device has been enumerated successfully.");
                return true;
            }
            finally
            {
                NativeMethods.SetupDiDestroyDeviceInfoList(hDevInfo);
            }
        }
        catch (Exception ex)
        {
            // Any exception, such as a missing native library, becomes false.
            LogManager.Logger.Error($@"Failed to check the device capturing.", ex);
            return false;
        }
        finally
        {
            LogManager.Logger.Information($@"Finished to check whether the device could be accessed or not.");
        }
    }

    /// <summary>
    /// Dispose the devices which are temporarily captured to fetch initial device information.
    /// </summary>
    private void DisposeDevices()
    {
        LogManager.Logger.Information($@"Start to dispose the temporarily captured devices.");

        // Release devices.
        _devices.ForEach(d => d.Dispose());
        // Clearing after disposal keeps a later call from disposing the same devices again.
        _devices.Clear();

        // Release.
        if (_manager != IntPtr.Zero)
        {
            // Dispose.
            try
            {
                // Devices are released above, before the manager that handed out their handles.
                NativeMethods.DeviceManager_Release(_manager);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error(@"Failed to dispose the manager.", ex);
            }
            finally
            {
                // Zeroed even when release throws, so the same handle is never released twice.
                _manager = IntPtr.Zero;
            }
        }

        // Release out path.
        if (!string.IsNullOrEmpty(_outPath))
        {
            // Directory.Delete throws on a missing folder, so existence is checked first.
            if (Directory.Exists(_outPath))
            {
                // Release the out path.
                try
                {
                    Directory.Delete(_outPath, recursive: true);
                }
                catch (Exception ex)
                {
                    LogManager.Logger.Error(@"Failed to release directory.", ex);
                }
            }

            // Release for the next time.
            _outPath = string.Empty;
        }
    }

    /// <inheritdoc cref="IDisposable"/>
    protected virtual void Dispose(bool disposing)
    {
        // Shutdown, an unhandled error, an explicit call and the finalizer can all reach here; the
        // flag makes only the first one act.
        if (!_disposed)
        {
            // Unbind events.
            AppDomain.CurrentDomain.ProcessExit -= OnProcessExit;
            AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;

            // Release devices.
            DisposeDevices();

            // Release the flag.
            _disposed = true;
        }
    }

    /// <inheritdoc cref="IDisposable"/>
    public void Dispose()
    {
        // Dispose.
        Dispose(disposing: true);
        // Cleanup is done, so the finalizer has nothing left to run.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Native functions used by this manager.
    /// </summary>
    private static class NativeMethods
    {
        /// <summary>
        /// Return only devices that are currently present.
        /// </summary>
        internal const uint DigcfPresent = 2u;

        /// <summary>
        /// With best-fit mapping off and ThrowOnUnmappableChar on, a temp path with characters
        /// outside the ANSI code page throws instead of being silently altered.
        /// </summary>
        [DllImport("Belsarel.VI.Core.Imaging.Sony.Native", EntryPoint = "DeviceManager_Create", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        internal static extern IntPtr DeviceManager_Create([MarshalAs(UnmanagedType.LPStr)] string outPath);

        [DllImport("Belsarel.VI.Core.Imaging.Sony.Native", EntryPoint = "DeviceManager_Release", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        internal static extern void DeviceManager_Release(IntPtr manager);

        /// <summary>
        /// A bool return marshals by default as a 4-byte Win32 BOOL.
        /// </summary>
        [DllImport("Belsarel.VI.Core.Imaging.Sony.Native", EntryPoint = "DeviceManager_Initialize", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        internal static extern bool DeviceManager_Initialize(IntPtr manager);

        [DllImport("Belsarel.VI.Core.Imaging.Sony.Native", EntryPoint = "DeviceManager_GetDeviceNum", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        internal static extern int DeviceManager_GetDeviceNum(IntPtr manager);

        [DllImport("Belsarel.VI.Core.Imaging.Sony.Native", EntryPoint = "DeviceManager_GetDevice", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        internal static extern IntPtr DeviceManager_GetDevice(IntPtr manager, int index);

        [DllImport("Belsarel.VI.Core.Imaging.Sony.Native", EntryPoint = "Device_GetDeviceNameBufferLength", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        internal static extern int Device_GetDeviceNameBufferLength(IntPtr device);

        [DllImport("Belsarel.VI.Core.Imaging.Sony.Native", EntryPoint = "Device_GetDeviceName", BestFitMapping = false, ThrowOnUnmappableChar = true)]
        internal static extern void Device_GetDeviceName(IntPtr device, byte[] nameBuffer);

        /// <summary>
        /// CharSet.Auto binds the wide entry point on Windows.
        /// </summary>
        [DllImport("setupapi.dll", EntryPoint = "SetupDiGetClassDevs", CharSet = CharSet.Auto, SetLastError = true)]
        internal static extern nint SetupDiGetClassDevs(ref Guid classGuid, IntPtr enumerator, IntPtr hwndParent, uint flags);

        [DllImport("setupapi.dll", EntryPoint = "SetupDiEnumDeviceInfo", SetLastError = true)]
        internal static extern bool SetupDiEnumDeviceInfo(IntPtr deviceInfoSet, uint memberIndex, ref DeviceInfoData deviceInfoData);

        [DllImport("setupapi.dll", EntryPoint = "SetupDiDestroyDeviceInfoList", SetLastError = true)]
        internal static extern bool SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);

        [DllImport("kernel32.dll", EntryPoint = "GetLastError")]
        internal static extern uint GetLastError();

        /// <summary>
        /// The device information data.
        /// </summary>
        internal struct DeviceInfoData
        {
            /// <summary>
            /// Field order and types must match the native device-info layout, since
            /// SetupDiEnumDeviceInfo writes into this struct.
            /// </summary>
            public uint Size;
            public Guid ClassGuid;
            public uint DevInst;
            public IntPtr Reserved;
        }
    }
}
