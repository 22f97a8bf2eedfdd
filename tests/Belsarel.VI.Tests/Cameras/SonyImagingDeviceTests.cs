/*
 * Takes the first listed Sony camera through config, start, two captures around a shutter-speed
 * change and stop. It then checks that auto-focus from the config stuck, the frame size, that the
 * second frame averages at least four times the first, and that Capture returns null once
 * capturing has stopped.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Imaging.Sony;

namespace Belsarel.VI.Tests.Cameras;

public class SonyImagingDeviceTests
{
    [Fact]
    public void ListsConnectsTakesSettingsAndCaptures()
    {
        using var manager = new SonyImagingDeviceManager();
        manager.Initialize();
        Assert.Equal(new[] { "ILCE-7RM4A", "ILX-LR1" }, manager.AvailableDevices.Select(d => d.Name));

        var device = manager.AvailableDevices.First();
        device.UpdateConfig(new SonyImagingDeviceConfig { Name = device.Name, Exposure = -2, Gain = 1, Iris = 3, UseAutoFocus = true });
        device.StartCapturing();
        using var dark = device.Capture();
        device.SetShutterSpeed(-1);
        using var bright = device.Capture();
        device.StopCapturing();

        Assert.True(device.GetUseAutoFocus());
        Assert.Equal((320, 213, 3), (bright.Width, bright.Height, bright.ChannelNum));
        Assert.InRange(Mean(bright), 4 * Mean(dark), 255);
        Assert.Null(device.Capture());
    }

    /// <summary>
    /// Averages every raw byte, so all three channels weigh equally in the brightness figure.
    /// </summary>
    private static double Mean(IImage image) => image.ToDataBytes().Average(b => (double)b);
}
