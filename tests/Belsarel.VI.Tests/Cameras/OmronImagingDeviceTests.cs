/*
 * Checks that the Omron manager lists two differently named cameras, and that the second one,
 * started and stopped around a single capture, returns an 80x60 three-channel frame and then
 * reports itself stopped.
 */
using Belsarel.VI.Core.Imaging.Omron;

namespace Belsarel.VI.Tests.Cameras;

public class OmronImagingDeviceTests
{
    [Fact]
    public void ListsCamerasAndCapturesAFrameFromTheOneChosen()
    {
        using var manager = new OmronImagingDeviceManager();

        manager.Initialize();
        Assert.Equal(2, manager.Devices.Select(a => a.Name).Distinct().Count());
        var device = manager.Devices[1];
        device.StartCapturing();
        using var image = device.Capture();
        device.StopCapturing();

        Assert.Equal((80, 60, 3), (image.Width, image.Height, image.ChannelNum));
        Assert.False(device.IsStartedCapturing);
    }
}
