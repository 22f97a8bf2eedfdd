/*
 * Opens one camera by display name through the StApi classes, streams frames and wraps each in an
 * 8-bit OpenCvImage. StartCapturing creates a system object, walks the devices until the name
 * matches, then starts the data stream and the device acquisition. Capture retrieves one buffer
 * within the config timeout. CloseDevice stops and disposes everything in reverse order. The data
 * stream marks the camera as open: after StartCapturing returns or throws, it is non-null only if
 * the whole start succeeded.
 */
using System;
using System.Collections.Generic;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Logging;
using Beltevio.StApiDotNET;

namespace Belsarel.VI.Core.Imaging.Omron
{
    /// <summary>
    /// One camera, identified by its display name (the config's Name). It is open only between StartCapturing and
    /// StopCapturing.
    /// </summary>
    public class OmronImagingDevice : ImagingDevice<OmronImagingDeviceConfig>
    {
        private CStSystem _system;
        private CStDevice _device;
        private CStDataStream _dataStream;
        /// <summary>
        /// Lets Dispose close the camera only once.
        /// </summary>
        private bool _disposed;

        public override bool IsStartedCapturing => _dataStream != null;

        public OmronImagingDevice(OmronImagingDeviceConfig config) : base(config)
        {
            Name = Config.Name;
        }

        public override void StartCapturing()
        {
            try
            {
                // Clears any earlier session, so a repeated start does not leave the old system or
                // device open.
                CloseDevice();
                LogManager.Logger.Information("Starting capturing device: " + Name);

                // Cameras open in detection order, so the ones before this camera are opened and closed again.
                _system = new CStSystem();
                var others = new List<CStDevice>();
                try
                {
                    // The loop ends only when a device's display name equals Name.
                    while (_device == null)
                    {
                        var device = _system.CreateFirstStDevice();
                        if (device.GetIStDeviceInfo().DisplayName == Name)
                            _device = device;
                        else
                            others.Add(device);
                    }
                }
                finally
                {
                    // Non-matching devices are disposed even if the search throws. The matching
                    // one is kept in _device.
                    others.ForEach(a => a.Dispose());
                }
                // The host stream starts before the device acquisition, and CloseDevice stops them
                // in reverse order.
                _dataStream = _device.CreateStDataStream(0);
                _dataStream.StartAcquisition();
                _device.AcquisitionStart();
            }
            catch (Exception e)
            {
                LogManager.Logger.Error("Fail to start capturing device.", e);
                // Releases whatever was opened before the failure, so IsStartedCapturing is false
                // afterwards.
                CloseDevice();
                throw;
            }
        }

        public override void StopCapturing()
        {
            CloseDevice();
        }

        /// <summary>
        /// Returns null when capturing has not started. Mono8 frames give one channel, BGR8 frames three.
        /// </summary>
        public override IImage Capture()
        {
            if (_dataStream == null)
            {
                return null;
            }

            // Waits up to Config.Timeout for a frame. The buffer is disposed as soon as the image
            // has been constructed.
            using (var buffer = _dataStream.RetrieveBuffer((uint)Config.Timeout))
            {
                var image = buffer.GetIStImage();
                // Only Mono8 and BGR8 are mapped; any other format throws a NotSupportedException
                // that names it.
                var channelCount = image.ImagePixelFormat switch
                {
                    eStPixelFormatNamingConvention.Mono8 => 1,
                    eStPixelFormatNamingConvention.BGR8 => 3,
                    _ => throw new NotSupportedException("Unsupported pixel format: " + image.ImagePixelFormat)
                };
                return new OpenCvImage(
                    image.GetImageBuffer(),
                    channelCount: channelCount,
                    height: (int)image.ImageHeight,
                    width: (int)image.ImageWidth,
                    imageDepth: 8);
            }
        }

        private void CloseDevice()
        {
            if (_dataStream != null)
            {
                _device.AcquisitionStop();
                _dataStream.StopAcquisition();
                _dataStream.Dispose();
                _dataStream = null;
            }
            // The device and the system are disposed even if no stream was created, which covers a
            // start that failed partway.
            _device?.Dispose();
            _device = null;
            _system?.Dispose();
            _system = null;
        }

        /// <summary>
        /// The disposing flag is ignored; both paths close the camera.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                CloseDevice();
                _disposed = true;
            }
        }
    }
}
