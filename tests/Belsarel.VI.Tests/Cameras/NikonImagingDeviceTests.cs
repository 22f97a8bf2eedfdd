/*
 * Creates NikonImagingDevice objects straight from their configs and checks their names, a 300x200
 * three-channel capture, and that two captures differ. The second test gives two models that share
 * one module different DeviceId values, then checks that disposing one leaves the other able to
 * capture.
 */
using Belsarel.VI.Core.Imaging;
using Belsarel.VI.Core.Imaging.Nikon;

namespace Belsarel.VI.Tests.Cameras;

public class NikonImagingDeviceTests
{
    [Fact]
    public void ListedModelsConnectAndOneCapturesTwoImages()
    {
        // The Nikon models the device manager (008) lists.
        var devices = new[] { ModelType.D500, ModelType.D5600, ModelType.D6 }
            .Select(model => new NikonImagingDevice(new NikonImagingDeviceConfig(model))).ToList();
        try
        {
            Assert.Equal(new[] { "D500", "D5600", "D6" }, devices.Select(d => d.Name));

            var device = devices[1];
            device.StartCapturing();
            using var first = device.Capture();
            using var second = device.Capture();
            device.StopCapturing();

            Assert.Equal((300, 200, 3), (first.Width, first.Height, first.ChannelNum));
            // Comparing raw bytes shows that each Capture returns a new frame, not a repeat of the
            // last one.
            Assert.NotEqual(first.ToDataBytes(), second.ToDataBytes());
        }
        finally
        {
            // The devices were not created with using, so disposing them in finally releases every
            // one even when an assert fails.
            devices.ForEach(d => d.Dispose());
        }
    }

    [Fact]
    public void ModelsOfOneModuleShareItUntilTheLastIsDisposed()
    {
        // Z62 and Z72 use one module file, which can be loaded only once at a time.
        using var z62 = new NikonImagingDevice(new NikonImagingDeviceConfig(ModelType.Z62));
        using var z72 = new NikonImagingDevice(new NikonImagingDeviceConfig(ModelType.Z72) { DeviceId = 1 });

        // z62 is disposed early here, and its using disposes it again at the end, so Dispose must
        // tolerate a second call.
        z62.Dispose();

        using var image = z72.Capture();
        Assert.NotNull(image);
    }
}
