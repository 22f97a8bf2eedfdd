/*
 * Wraps a native device manager handle and exposes each device it reports as a managed device
 * object. The static constructor scans PATH for matching directories, adds them to the DLL search
 * path and stores a library path in the config defaults; any failure there is logged and
 * swallowed. Initialize disposes earlier devices, releases the old handle, creates and initializes
 * a new native manager, merges PATH changes made during native initialization, then rebuilds the
 * device list by index. Every device holds the shared manager handle, so devices are disposed
 * before that handle is released, in both Initialize and Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Imaging.Basler
{
  public class BaslerImagingDeviceManager : IDisposable
  {
    /// <summary>
    /// Set when the first Dispose call finishes, so later calls do nothing.
    /// </summary>
    private bool m_IsDisposed = false;

    /// <summary>
    /// Holds the devices from the latest Initialize; refresh and dispose empty this list rather
    /// than replace it.
    /// </summary>
    public IList<BaslerImagingDevice> Devices
    {
      get
      {
        return m_Devices;
      }
      private set
      {
        m_Devices = value;
      }
    }

    /// <summary>
    /// Runs once before the type is first used, so the search paths are in place before any native
    /// call loads the library.
    /// </summary>
    static BaslerImagingDeviceManager()
    {
      LogManager.Logger.Information("开始加载动态库：Belsarel.VI.Core.Imaging.Basler.Native");

      try
      {
        // If PATH is unset this is null and Split throws, which the catch below handles.
        var directories = Environment.GetEnvironmentVariable("PATH").Split(';');

        foreach (var directory in directories)
        {
          // The directory path must contain both substrings, ignoring case.
          if (directory.IndexOf("Basler", StringComparison.OrdinalIgnoreCase) != -1 &&
            directory.IndexOf("Pylon", StringComparison.OrdinalIgnoreCase) != -1)
          {
            LogManager.Logger.Information("找到 Basler 路径：" + directory);

            DeviceEnvironment.AddDllSearchPath(directory);

            // Climbs two levels from the matched directory and appends a fixed subpath;
            // GetFullPath resolves the "..", e.g. C:\A\B\C becomes C:\A\bin\Pylon\x64\PylonC.dll.
            var binDirectory = Path.Combine(directory, "..", "..", "bin", "Pylon", "x64", "PylonC.dll");
            binDirectory = Path.GetFullPath(binDirectory);

            if (File.Exists(binDirectory))
            {
              LogManager.Logger.Information("找到 Basler 路径：" + binDirectory);

              // If several directories match, the last one that has the file sets this value.
              BaslerImagingDeviceConfig.DefaultSettingsText = binDirectory;
            }
          }
        }

        LoggerBridge.RegisterLogger();
      }
      catch (Exception ex)
      {
        // The error is only logged; the type still loads, and later native calls may fail.
        LogManager.Logger.Information("初始化 Belsarel.VI.Core.Imaging.Basler.Native 失败", ex);
      }
    }

    public void Initialize()
    {
      // Devices from an earlier call use the old handle, so they are disposed before it is released.
      DisposeDevices();

      ReleaseNative();

      m_NativeDevice = DeviceManagerNative.DeviceManager_Create();

      // PATH is read before and after native initialization so that MergeEnvironmentPath can
      // reconcile any change made on the native side.
      var oldEnvironmentPath = Environment.GetEnvironmentVariable("PATH");

      DeviceManagerNative.DeviceManager_Initialize(m_NativeDevice);

      var newEnvironmentPath = Environment.GetEnvironmentVariable("PATH");

      DeviceEnvironment.MergeEnvironmentPath(oldEnvironmentPath, newEnvironmentPath);

      RefreshNativeDevices();
    }

    private void DisposeDevices()
    {
      foreach (var device in Devices)
      {
        device?.Dispose();
      }
      Devices.Clear();
    }

    private void ReleaseNative()
    {
      if (m_NativeDevice != IntPtr.Zero)
      {
        DeviceManagerNative.DeviceManager_Release(m_NativeDevice);
        m_NativeDevice = IntPtr.Zero;
      }
    }
    
    /// <summary>
    /// Each device's name is read in two steps: get the buffer length, then fill a buffer of that
    /// size. Each device also gets its index and the shared handle.
    /// </summary>
    private void RefreshNativeDevices()
    {
      Devices.Clear();

      var deviceNum = DeviceManagerNative.DeviceManager_GetDeviceNum(m_NativeDevice);

      for (int paramDeviceIndex = 0; paramDeviceIndex < deviceNum; paramDeviceIndex++)
      {
        var nameBufferLength = DeviceManagerNative.DeviceManager_GetDeviceNameBufferLength(m_NativeDevice, paramDeviceIndex);

        var nameBuffer = new Byte[nameBufferLength];

        DeviceManagerNative.DeviceManager_GetDeviceName(m_NativeDevice, paramDeviceIndex, nameBuffer);

        var name = Encoding.ASCII.GetString(nameBuffer);
        // Strips trailing NUL bytes left in the fixed-length buffer, e.g. "Cam1\0\0" becomes
        // "Cam1".
        name = name.TrimEnd('\0');

        var config = new BaslerImagingDeviceConfig { Name = name };
        Devices.Add(new BaslerImagingDevice(config, paramDeviceIndex, m_NativeDevice));
      }
    }

    protected virtual void Dispose(bool disposing)
    {
      if (!m_IsDisposed)
      {
        // Managed devices are disposed only when disposing is true; the native handle is released
        // in either case.
        if (disposing)
        {
          DisposeDevices();
        }

        ReleaseNative();

        m_IsDisposed = true;
      }
    }

    public void Dispose()
    {
      Dispose(disposing: true);
      GC.SuppressFinalize(this);
    }
    
    /// <summary>
    /// Created inline so that Devices is never null, even before Initialize runs.
    /// </summary>
    IList<BaslerImagingDevice> m_Devices = new List<BaslerImagingDevice>();
    /// <summary>
    /// Zero means there is no native manager; ReleaseNative checks for it, so a second release does
    /// nothing.
    /// </summary>
    IntPtr m_NativeDevice = IntPtr.Zero;

    /// <summary>
    /// Each entry point after Create takes the handle returned by DeviceManager_Create;
    /// GetDeviceName writes into the byte array the caller supplies.
    /// </summary>
    private static class DeviceManagerNative
    {
      [DllImportAttribute("Belsarel.VI.Core.Imaging.Basler.Native", EntryPoint = "DeviceManager_Create", BestFitMapping = false, ThrowOnUnmappableChar = true)]
      internal static extern System.IntPtr DeviceManager_Create();

      [DllImportAttribute("Belsarel.VI.Core.Imaging.Basler.Native", EntryPoint = "DeviceManager_Release", BestFitMapping = false, ThrowOnUnmappableChar = true)]
      internal static extern void DeviceManager_Release(System.IntPtr paramMgr);

      [DllImportAttribute("Belsarel.VI.Core.Imaging.Basler.Native", EntryPoint = "DeviceManager_Initialize", BestFitMapping = false, ThrowOnUnmappableChar = true)]
      internal static extern void DeviceManager_Initialize(System.IntPtr paramMgr);

      [DllImportAttribute("Belsarel.VI.Core.Imaging.Basler.Native", EntryPoint = "DeviceManager_GetDeviceNum", BestFitMapping = false, ThrowOnUnmappableChar = true)]
      internal static extern int DeviceManager_GetDeviceNum(System.IntPtr paramMgr);

      [DllImportAttribute("Belsarel.VI.Core.Imaging.Basler.Native", EntryPoint = "DeviceManager_GetDeviceNameBufferLength", BestFitMapping = false, ThrowOnUnmappableChar = true)]
      internal static extern int DeviceManager_GetDeviceNameBufferLength(System.IntPtr paramMgr, int paramDeviceIndex);

      [DllImportAttribute("Belsarel.VI.Core.Imaging.Basler.Native", EntryPoint = "DeviceManager_GetDeviceName", BestFitMapping = false, ThrowOnUnmappableChar = true)]
      internal static extern void DeviceManager_GetDeviceName(System.IntPtr paramMgr, int paramDeviceIndex, byte[] paramName);
    }
  }
}
