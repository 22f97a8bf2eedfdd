using Belsarel.VI.Core.Imaging.Devices;
using Belsarel.VI.Core.Imaging.FileSystem;
using Belsarel.VI.Core.Imaging.VideoCapture.Windows;

namespace Belsarel.VI.Tests.Imaging;

// PATH and the stand-in cameras are process-wide: these run alone
[CollectionDefinition(nameof(DeviceManagerTests), DisableParallelization = true)]
public class DeviceManagerCollection { }

[Collection(nameof(DeviceManagerTests))]
public class DeviceManagerTests
{
    [Fact]
    public void InitializeListsTheDevicesOfEachSourceAndDisposeStopsThem()
    {
        // Not in a using: Dispose is called partway through, as the step under test.
        var manager = new DeviceManager();
        manager.Initialize(new[] { new FolderImagingDeviceConfig { Name = "Folder A", SourcePath = "." }, new FolderImagingDeviceConfig { Name = "Folder B", SourcePath = "." } });
        var names = manager.Devices.Select(d => d.Name).ToList();
        var basler = manager.Devices.Single(d => d.Name == "Basler StandIn Camera 1");
        // Started so that Dispose can be seen stopping it.
        basler.StartCapturing();
        // The video-capture camera, listed first, is opened in one of its media types and captures frame after frame.
        var camera = (Belsarel.VI.Core.Imaging.VideoCapture.IDevice)manager.Devices[0];
        var mediaType = camera.SupportedMediaTypes[1];
        camera.SetMediaType(mediaType);
        camera.StartCapturing();
        using (var first = camera.Capture(1000))
        using (var second = camera.Capture(1000))
        {
            Assert.All(new[] { first.Image, second.Image }, image => Assert.Equal((mediaType.FrameWidth, mediaType.FrameHeight, 3), (image.Width, image.Height, image.ChannelNum)));
            // Different bytes show that each Capture returns a new frame.
            Assert.NotEqual(first.Image.ToDataBytes(), second.Image.ToDataBytes());
        }

        manager.Dispose();

        Assert.Equal(WindowsDevice.DeviceName, names[0]);
        Assert.Equal(new[] { "Basler StandIn Camera 1", "Basler StandIn Camera 2", "ToshibaTeli StandIn Camera 1", "ToshibaTeli StandIn Camera 2" },
            names.SkipWhile(n => !n.StartsWith("Basler")).Take(4));
        // The folder devices come last, in reverse of the order their configs were given.
        Assert.Equal(new[] { "Folder B", "Folder A" }, names.TakeLast(2));
        Assert.False(basler.IsStartedCapturing);
        Assert.Empty(manager.Devices);
    }

    [Fact]
    public void CameraDriverFolderInPathIsAddedToTheDllSearchPath()
    {
        var path = Environment.GetEnvironmentVariable("PATH");
        try
        {
            Environment.SetEnvironmentVariable("PATH", @"C:\Program Files\Belsarel.VI\Lib\CameraDriver;C:\Windows");
            AppCameraDeviceDll.SetCameraDeviceDLLDir();
            // The driver folder now leads PATH, followed by the separator.
            Assert.StartsWith(@"C:\Program Files\Belsarel.VI\Lib\CameraDriver" + Path.PathSeparator, Environment.GetEnvironmentVariable("PATH"));
        }
        finally
        {
            // Restores PATH, which is process-wide, so other tests are unaffected.
            Environment.SetEnvironmentVariable("PATH", path);
        }
    }
}
