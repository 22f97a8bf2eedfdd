/*
 * Finds cameras through the StApi system object, wraps each one as an OmronImagingDevice, and
 * releases everything on dispose. The constructor creates the API init object and the system, and
 * Initialize then fills Devices. Dispose releases the devices first, then the system, then the API
 * init object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belsarel.VI.Core.Logging;
using Beltevio.StApiDotNET;

namespace Belsarel.VI.Core.Imaging.Omron
{
    public class OmronImagingDeviceManager : IImagingDeviceManager, IDisposable
    {
        public IList<IImagingDevice> Devices { get; private set; } = new List<IImagingDevice>();
        public readonly CStSystem CStSystem;

        public OmronImagingDeviceManager()
        {
            apiAutoInit = new CStApiAutoInit();
            CStSystem = new CStSystem();
        }

        public void Initialize()
        {
            var stdeviceList = new List<CStDevice>();
            // Opens devices until the call throws; any exception ends discovery, not only running
            // out of cameras.
            while(true)
            {
                try
                {
                    stdeviceList.Add(CStSystem.CreateFirstStDevice());
                }
                catch
                {
                    break;
                }
            }

            try
            {
                // DeviceId is the position in discovery order, starting at 0, so the third camera
                // gets 2.
                foreach(var (stdevice, id) in stdeviceList.Select((device, i) => (device, i)))
                {
                    var serialNumber = stdevice.GetIStDeviceInfo().DisplayName;
                    var device = new OmronImagingDevice(new OmronImagingDeviceConfig(ModelType.STC, serialNumber)
                    { DeviceId = (ulong)id });
                    
                    Devices.Add(device);
                    // The handle is released once its display name is read, so the wrapper keeps
                    // only the model type, name and id.
                    stdevice.Dispose();
                }
            }
            catch (Exception ex)
            {
                LogManager.Logger.Warning(StringResources.DetectionFailed, ex);
                // Devices added before the failure remain in Devices.
                throw;
            }
        }

        #region IDisposable Support
        private bool disposedValue = false;
        readonly CStApiAutoInit apiAutoInit;

        void DisposeDevices()
        {
            foreach (var device in Devices)
            {
                // Each entry must implement IDisposable or this cast throws.
                var d = (IDisposable)device;
                if (d is OmronImagingDevice o)
                    o.StopCapturing();
                d.Dispose();
            }
            Devices.Clear();
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated calls no-ops, and the disposing argument is never read.
            if (!disposedValue)
            {
                DisposeDevices();
                CStSystem.Dispose();
                apiAutoInit.Dispose();

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
