/*
 * Lists the device names that the native OpenVINO predictor reports, querying the native library
 * again on every read of AvailableDeviceNames.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Engine;

public static class OpenVinoDeviceInfo
{
    [DllImport("Belsarel.VI.Core.Engine.Native", BestFitMapping = false, ThrowOnUnmappableChar = true)]
    private static extern int OpenVinoImagePredictor_GetAvailableDeviceNum();
    [DllImport("Belsarel.VI.Core.Engine.Native", BestFitMapping = false, ThrowOnUnmappableChar = true)]
    private static extern void OpenVinoImagePredictor_GetAvailableDeviceName(int index, StringBuilder deviceName, int len);

    public static IReadOnlyCollection<string> AvailableDeviceNames
    {
        get
        {
            var deviceNames = new List<string>();
            try
            {
                var deviceNumber = OpenVinoImagePredictor_GetAvailableDeviceNum();
                for (var index = 0; index < deviceNumber; index++)
                {
                    var buffer = new StringBuilder(256);
                    // Each name is read into a 256-character buffer, and the buffer's capacity is
                    // passed as the length limit.
                    OpenVinoImagePredictor_GetAvailableDeviceName(index, buffer, buffer.Capacity);
                    deviceNames.Add(buffer.ToString());
                }
            }
            catch (Exception ex)
            {
                // Failures are logged, not thrown. Names read before the failure are still
                // returned, and the list is empty if the first call fails.
                LogManager.Logger.Error("Get available OpenVINO device failed.", ex);
            }
            return deviceNames;
        }
    }
}
