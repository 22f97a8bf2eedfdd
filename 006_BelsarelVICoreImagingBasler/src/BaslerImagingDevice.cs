/*
 * Drives one Basler camera through a native library. StartCapturing asks the shared device manager
 * for a device handle, Capture grabs a frame and wraps its buffer in an 8-bit OpenCvImage, and
 * StopCapturing or Dispose releases the handle. The device handle is the only open or closed
 * state: it is zero whenever no camera is open, which IsStartedCapturing and Capture both test.
 * Capture before StartCapturing returns null rather than throwing.
 */
using System;
using System.Runtime.InteropServices;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Imaging.Basler
{
  /// <summary>
  /// One camera, addressed by its index within the native device manager that
  /// BaslerImagingDeviceManager creates and owns. This class never releases the manager.
  /// </summary>
  public class BaslerImagingDevice : ImagingDevice<BaslerImagingDeviceConfig>
  {
    /// <summary>
    /// Zero means closed. It is set only by StartCapturing and reset only by CloseDevice.
    /// </summary>
    private IntPtr m_NativeDevice = IntPtr.Zero;
    /// <summary>
    /// Borrowed from the manager and passed to every device creation.
    /// </summary>
    private IntPtr m_NativeDeviceManager = IntPtr.Zero;
    private int m_DeviceIndex;
    /// <summary>
    /// Makes Dispose run CloseDevice once; later calls do nothing.
    /// </summary>
    private bool m_IsDisposed = false;

    public BaslerImagingDevice(BaslerImagingDeviceConfig config, int index, IntPtr managerHandle)
      : base(config)
    {
      Name = Config.Name;
      m_DeviceIndex = index;
      m_NativeDeviceManager = managerHandle;
    }

    /// <summary>
    /// The camera is open while the native handle is non-zero.
    /// </summary>
    public override bool IsStartedCapturing => m_NativeDevice != IntPtr.Zero;

    /// <summary>
    /// Opens the camera with the feature stream file of the config (reopens it if already open).
    /// </summary>
    public override void StartCapturing()
    {
      try
      {
        // Releases any handle from an earlier start first, so a second StartCapturing reopens the
        // camera instead of leaking the old handle.
        CloseDevice();

        LogManager.Logger.Information("Starting capturing device: " + Name);

        // If this throws, the handle stays zero, because CloseDevice already reset it and the
        // assignment never happens.
        m_NativeDevice = DeviceNative.DeviceManager_CreateDevice(m_NativeDeviceManager, m_DeviceIndex, Config.Timeout, InnerConfig.GetDeviceConfigFilePath());
      }
      catch (Exception e)
      {
        LogManager.Logger.Error("Fail to start capturing device.", e);
        // The exception is logged and rethrown unchanged, keeping its stack trace for the caller.
        throw;
      }
    }

    public override void StopCapturing()
    {
      CloseDevice();
    }

    /// <summary>
    /// Returns null when capturing has not started.
    /// </summary>
    public override IImage Capture()
    {
      if (m_NativeDevice == IntPtr.Zero)
      {
        return null;
      }

      var grabbedImage = IntPtr.Zero;
      try
      {
        grabbedImage = DeviceNative.Device_Grab(m_NativeDevice);

        // Depth is always 8. A colour frame gets three channels and any other frame one. The
        // native unsigned sizes are cast to int.
        return new OpenCvImage(
          DeviceNative.GrabbedImage_GetBuffer(grabbedImage),
          channelCount: DeviceNative.GrabbedImage_GetIsColor(grabbedImage) ? 3 : 1,
          height: (int)DeviceNative.GrabbedImage_GetHeight(grabbedImage),
          width: (int)DeviceNative.GrabbedImage_GetWidth(grabbedImage),
          imageDepth: 8);
      }
      finally
      {
        // The grabbed frame is released in every case, after the image is built or when building
        // it throws. A zero pointer from a failed grab is skipped.
        if (grabbedImage != IntPtr.Zero)
        {
          DeviceNative.Device_ReleaseGrabbedImage(grabbedImage);
        }
      }
    }

    private void CloseDevice()
    {
      if (m_NativeDevice != IntPtr.Zero)
      {
        DeviceNative.DeviceManager_ReleaseDevice(m_NativeDevice);
        m_NativeDevice = IntPtr.Zero;
      }
    }

    /// <summary>
    /// The disposing flag is ignored; the native handle is released the same way on both paths.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (!m_IsDisposed)
      {
        CloseDevice();

        m_IsDisposed = true;
      }
    }

    private static class DeviceNative
    {
      /// <summary>
      /// ANSI marshalling with ThrowOnUnmappableChar makes a path containing characters outside the
      /// ANSI code page throw, instead of being passed with best-fit substitutes.
      /// </summary>
      [DllImport("Belsarel.VI.Core.Imaging.Basler.Native", EntryPoint = "DeviceManager_CreateDevice", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
      internal static extern IntPtr DeviceManager_CreateDevice(IntPtr paramMgr, int paramDeviceIndex, int paramTimeout, [MarshalAs(UnmanagedType.LPStr)] string paramFeatureStreamFilePath);

      [DllImport("Belsarel.VI.Core.Imaging.Basler.Native", EntryPoint = "DeviceManager_ReleaseDevice")]
      internal static extern void DeviceManager_ReleaseDevice(IntPtr paramDevice);

      [DllImport("Belsarel.VI.Core.Imaging.Basler.Native", EntryPoint = "Device_Grab")]
      internal static extern IntPtr Device_Grab(IntPtr paramDevice);

      [DllImport("Belsarel.VI.Core.Imaging.Basler.Native", EntryPoint = "Device_ReleaseGrabbedImage")]
      internal static extern void Device_ReleaseGrabbedImage(IntPtr paramImage);

      /// <summary>
      /// The native bool is read as a single byte.
      /// </summary>
      [DllImport("Belsarel.VI.Core.Imaging.Basler.Native", EntryPoint = "GrabbedImage_GetIsColor")]
      [return: MarshalAs(UnmanagedType.I1)]
      internal static extern bool GrabbedImage_GetIsColor(IntPtr paramImage);

      [DllImport("Belsarel.VI.Core.Imaging.Basler.Native", EntryPoint = "GrabbedImage_GetHeight")]
      internal static extern uint GrabbedImage_GetHeight(IntPtr paramImage);

      [DllImport("Belsarel.VI.Core.Imaging.Basler.Native", EntryPoint = "GrabbedImage_GetWidth")]
      internal static extern uint GrabbedImage_GetWidth(IntPtr paramImage);

      [DllImport("Belsarel.VI.Core.Imaging.Basler.Native", EntryPoint = "GrabbedImage_GetBuffer")]
      internal static extern IntPtr GrabbedImage_GetBuffer(IntPtr paramImage);
    }
  }
}
