/*
 * Loads a generated feature file into a device from each of two camera managers, captures one
 * frame per exposure, and checks frame size, channel count and mean brightness. The files set a
 * 64x48 frame and an exposure of 4000 or 8000. The frames must come back with brightness 40 and
 * 80, one grey level per 100 exposure units. Capturing is restarted after each load, and
 * StopCapturing must leave the device not capturing.
 */
using System.Runtime.InteropServices;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Imaging.Basler;
using Belsarel.VI.Core.Imaging.ToshibaTeli;

namespace Belsarel.VI.Tests.Cameras;

public class CameraBridgeDeviceTests
{
    [Fact]
    public void ToshibaTeliCameraCapturesFramesOfItsFeatureFileAsBrightAsItsExposure()
    {
        using var manager = new ToshibaTeliImagingDeviceManager();
        manager.Initialize();
        // This is the second of the two devices whose names are asserted below.
        var device = manager.Devices[1];

        // The loader is passed as a delegate, so LoadSettings serves both managers even though
        // they load settings through different members.
        LoadSettings(device.LoadFeatureStreamFile, ".tmf", "Mono8", 4000);
        device.StartCapturing();
        using var first = device.Capture();
        LoadSettings(device.LoadFeatureStreamFile, ".tmf", "Mono8", 8000);
        device.StartCapturing();
        using var second = device.Capture();
        device.StopCapturing();

        Assert.Equal(new[] { "ToshibaTeli StandIn Camera 1", "ToshibaTeli StandIn Camera 2" }, manager.Devices.Select(d => d.Name));
        Assert.Equal((64, 48, 1, 40), (first.Width, first.Height, first.ChannelNum, Brightness(first)));
        Assert.Equal((64, 48, 1, 80), (second.Width, second.Height, second.ChannelNum, Brightness(second)));
        Assert.False(device.IsStartedCapturing);
    }

    [Fact]
    public void BaslerCameraCapturesFramesOfItsFeatureFileAsBrightAsItsExposure()
    {
        using var manager = new BaslerImagingDeviceManager();
        manager.Initialize();
        var device = manager.Devices[0];
        var config = (BaslerImagingDeviceConfig)device.Config;

        LoadSettings(config.SetDeviceConfigFile, ".pfs", "BGR8", 4000);
        device.StartCapturing();
        using var first = device.Capture();
        LoadSettings(config.SetDeviceConfigFile, ".pfs", "BGR8", 8000);
        device.StartCapturing();
        using var second = device.Capture();
        device.StopCapturing();

        Assert.Equal(new[] { "Basler StandIn Camera 1", "Basler StandIn Camera 2" }, manager.Devices.Select(d => d.Name));
        Assert.Equal((64, 48, 3, 40), (first.Width, first.Height, first.ChannelNum, Brightness(first)));
        Assert.Equal((64, 48, 3, 80), (second.Width, second.Height, second.ChannelNum, Brightness(second)));
        Assert.False(device.IsStartedCapturing);
    }

    private static void LoadSettings(Action<string> load, string extension, string pixelFormat, int exposureTime)
    {
        // A random name per call keeps concurrently running tests from sharing a file. The file is
        // deleted right after the load returns, so the loader must read it during that call.
        var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + extension);
        // After a comment line, each line holds a name and a value separated by a tab; Mono8 gives
        // one channel and BGR8 three, as asserted.
        File.WriteAllText(path, $"# feature stream\nWidth\t64\nHeight\t48\nPixelFormat\t{pixelFormat}\nExposureTime\t{exposureTime}\nGain\t0\n");
        load(path);
        File.Delete(path);
    }

    private static int Brightness(IImage image)
    {
        // DataSize bytes cover every channel, so for BGR8 the mean runs over all three channel
        // values together.
        var pixels = new byte[image.DataSize];
        Marshal.Copy(image.Data, pixels, 0, pixels.Length);
        // Rounding to the nearest integer lets a mean such as 39.6 still compare equal to 40.
        return (int)Math.Round(pixels.Average(p => (double)p));
    }
}
