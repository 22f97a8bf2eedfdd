using Belsarel.VI.Core.Imaging.VideoCapture.Windows;

namespace Belsarel.VI.Tests.Imaging;

public class WindowsDeviceManagerTests
{
    [Fact]
    public void DeviceOfTheManagerCapturesAFrameOfItsMediaType()
    {
        using var manager = new WindowsDeviceManager();
        manager.Initialize();
        var device = Assert.Single(manager.Devices);
        var mediaType = device.SupportedMediaTypes[1];
        device.SetMediaType(mediaType);

        device.StartCapturing();
        using var captured = device.Capture(1000);

        Assert.Equal(mediaType.FrameWidth, captured.Image.Width);
        Assert.Equal(mediaType.FrameHeight, captured.Image.Height);
        Assert.Equal(3, captured.Image.ChannelNum);
    }
}
