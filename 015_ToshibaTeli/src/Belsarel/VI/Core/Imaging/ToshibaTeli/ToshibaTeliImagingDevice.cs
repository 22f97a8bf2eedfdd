/*
 * Wraps one camera opened through a native library. StartCapturing asks a caller-supplied native
 * device manager for the device at a fixed index, passing the configured timeout and feature
 * settings file path. Capture grabs one frame and wraps its pixel buffer in an OpenCvImage.
 * StopCapturing and Dispose release the device. The _nativeDevice handle is the only capture
 * state: nonzero means started, zero means closed.
 */
using System;
using System.Runtime.InteropServices;

using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Imaging;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Imaging.ToshibaTeli
{
    public class ToshibaTeliImagingDevice : ImagingDevice<ToshibaTeliImagingDeviceConfig>
    {
        /// <summary>
        /// Capture state comes from the handle alone, so CloseDevice resetting it to zero is what
        /// marks capturing as stopped.
        /// </summary>
        public override bool IsStartedCapturing =>
            _nativeDevice != IntPtr.Zero;

        /// <summary>
        /// Handle to the open native device; zero whenever the device is closed or was never
        /// opened.
        /// </summary>
        private IntPtr _nativeDevice = IntPtr.Zero;
        /// <summary>
        /// Supplied by the caller; this class only passes it to the create call and never releases
        /// it.
        /// </summary>
        private IntPtr _nativeDeviceManager = IntPtr.Zero;

        /// <summary>
        /// Chosen by the caller and fixed for the lifetime of this object.
        /// </summary>
        private int _deviceIndex;
        private bool _disposed = false;

        public ToshibaTeliImagingDevice(ToshibaTeliImagingDeviceConfig config, int deviceIndex, IntPtr nativeDeviceManager)
            : base(config)
        {
            Name = Config.Name;
            _deviceIndex = deviceIndex;
            _nativeDeviceManager = nativeDeviceManager;
        }

        #region Public Methods

        /// <summary>
        /// Only stores the path in the config; it takes effect at the next StartCapturing, because
        /// the path is read when the device is created.
        /// </summary>
        public void LoadFeatureStreamFile(string filePath)
        {
            InnerConfig.SetDeviceConfigFile(filePath);
        }

        public override void StartCapturing()
        {
            try
            {
                // Releases any device already open, so a second StartCapturing does not leave an
                // earlier native handle behind.
                CloseDevice();

                LogManager.Logger.Information("Starting capturing device: " + Name);

                // If this call throws, the assignment never happens and the handle stays zero,
                // because CloseDevice already cleared it.
                _nativeDevice = NativeMethods.DeviceManagerCreateDevice(
                    _nativeDeviceManager,
                    _deviceIndex,
                    Config.Timeout,
                    InnerConfig.GetDeviceConfigFilePath());
            }
            catch (Exception e)
            {
                LogManager.Logger.Error("Fail to start capturing device.", e);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        public override void StopCapturing()
        {
            CloseDevice();
        }

        public override IImage Capture()
        {
            // Returns null instead of throwing when StartCapturing has not run or the device has
            // been stopped.
            if (_nativeDevice == IntPtr.Zero)
            {
                return null;
            }

            // Stays zero until the grab returns, so the finally block releases only an image that
            // was actually grabbed.
            var grabbedImage = IntPtr.Zero;

            try
            {
                grabbedImage = NativeMethods.DeviceGrab(_nativeDevice);

                var isColor = NativeMethods.GrabbedImageGetIsColor(grabbedImage);
                var height = NativeMethods.GrabbedImageGetHeight(grabbedImage);
                var width = NativeMethods.GrabbedImageGetWidth(grabbedImage);

                var buffer = NativeMethods.GrabbedImageGetBuffer(grabbedImage);

                // The channel count follows the colour flag. For example, a 640x480 colour frame
                // becomes 3 channels of 8 bits, and a monochrome frame becomes 1 channel. The
                // native uint sizes are cast to int.
                var image = new OpenCvImage(
                    buffer,
                    channelCount: isColor ? 3 : 1,
                    height: (int)height,
                    width: (int)width,
                    imageDepth: 8);

                return image;
            }
            finally
            {
                // Runs on success and on failure, so each grabbed image is released once, even
                // when a getter or the image constructor throws.
                if (grabbedImage != IntPtr.Zero)
                {
                    NativeMethods.DeviceReleaseGrabbedImage(grabbedImage);
                }
            }
        }
        #endregion

        /// <summary>
        /// The zero check and reset let StartCapturing, StopCapturing and Dispose all call this
        /// without releasing the same handle twice.
        /// </summary>
        private void CloseDevice()
        {
            if (_nativeDevice != IntPtr.Zero)
            {
                NativeMethods.DeviceManagerReleaseDevice(_nativeDevice);
                _nativeDevice = IntPtr.Zero;
            }
        }

        /// <summary>
        /// The device is closed whether disposing is true or false, and every call after the first
        /// does nothing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Check to see if Dispose has already been called.
            if (!_disposed)
            {
                CloseDevice();

                _disposed = true;
            }
        }

        /// <summary>
        /// With ANSI marshalling and ThrowOnUnmappableChar, a path character that has no ANSI
        /// mapping raises an error instead of being replaced.
        /// </summary>
        private static class NativeMethods
        {
            [DllImport("Belsarel.VI.Core.Imaging.ToshibaTeli.Native", EntryPoint = "DeviceManager_CreateDevice", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern IntPtr DeviceManagerCreateDevice(IntPtr deviceManager, int deviceIndex, int timeout, [MarshalAs(UnmanagedType.LPStr)] string featureSettingsFilePath);

            [DllImport("Belsarel.VI.Core.Imaging.ToshibaTeli.Native", EntryPoint = "DeviceManager_ReleaseDevice", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern void DeviceManagerReleaseDevice(IntPtr device);

            [DllImport("Belsarel.VI.Core.Imaging.ToshibaTeli.Native", EntryPoint = "Device_Grab", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern IntPtr DeviceGrab(IntPtr device);

            [DllImport("Belsarel.VI.Core.Imaging.ToshibaTeli.Native", EntryPoint = "Device_ReleaseGrabbedImage", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern void DeviceReleaseGrabbedImage(IntPtr image);

            /// <summary>
            /// I1 marshalling reads the native return as a single byte, where nonzero means colour.
            /// </summary>
            [DllImport("Belsarel.VI.Core.Imaging.ToshibaTeli.Native", EntryPoint = "GrabbedImage_GetIsColor", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            [return: MarshalAs(UnmanagedType.I1)]
            public static extern bool GrabbedImageGetIsColor(IntPtr image);

            [DllImport("Belsarel.VI.Core.Imaging.ToshibaTeli.Native", EntryPoint = "GrabbedImage_GetHeight", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern uint GrabbedImageGetHeight(IntPtr image);

            [DllImport("Belsarel.VI.Core.Imaging.ToshibaTeli.Native", EntryPoint = "GrabbedImage_GetWidth", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern uint GrabbedImageGetWidth(IntPtr image);

            [DllImport("Belsarel.VI.Core.Imaging.ToshibaTeli.Native", EntryPoint = "GrabbedImage_GetBufferSize", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern ulong GrabbedImageGetBufferSize(IntPtr image);

            [DllImport("Belsarel.VI.Core.Imaging.ToshibaTeli.Native", EntryPoint = "GrabbedImage_GetBuffer", CharSet = CharSet.Ansi, BestFitMapping = false, ThrowOnUnmappableChar = true)]
            public static extern IntPtr GrabbedImageGetBuffer(IntPtr image);
        }
    }
}
