/*
 * Runs against a connected camera through KeyenceImagingDeviceManager and expects exactly one
 * device. One test loads a settings file and checks capture size, the multi-capture image types,
 * and the rotation through them when no type is given. Another puts the camera into an error state
 * through a separate KglDevice connection and checks that starting capture gives up. The last two
 * check image type lookup and the settings file filter without capturing.
 */
using Belsarel.VI.Core.Imaging.Keyence;

namespace Belsarel.VI.Tests.Cameras;

public class KeyenceImagingDeviceTests
{
    [Fact]
    public void ListsConnectsWithASettingsFileCapturesAndDisconnects()
    {
        var settings = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
        // Sets 24-bit depth, a 40×30 size and two capture-image flags; each entry becomes a
        // Parameter element with Name and Value attributes.
        File.WriteAllText(settings, "<Parameters>" + string.Concat(new Dictionary<string, string>
        {
            ["CamPixelBits"] = "IMAGE_DEPTH_24", ["MaterialImageWidth"] = "40", ["MaterialImageHeight"] = "30",
            ["CapturemodeParam"] = "LTRX_Normal", ["LtrxNormalImageValue"] = "true", ["LtrxUpperImageValue"] = "true",
        }.Select(a => $"<Parameter Name=\"{a.Key}\" Value=\"{a.Value}\"/>")) + "</Parameters>");
        using var manager = new KeyenceImagingDeviceManager();

        manager.Initialize();
        var device = Assert.IsType<KeyenceImagingDevice>(Assert.Single(manager.Devices));
        ((KeyenceImagingDeviceConfig)device.Config).SetDeviceConfigFile(settings);
        // Deleting the file before capture shows the settings were read when the file was set.
        File.Delete(settings);
        device.StartCapturing();

        Assert.True(device.IsStartedCapturing);
        using (var image = device.Capture())
            Assert.Equal((40, 30, 3), (image.Width, image.Height, image.ChannelNum));
        var types = device.MultiCaptureImageTypes.ToList();
        Assert.Equal(new[] { "LtrxNormalImage", "LtrxUpperImage" }, types.Select(a => a.Id));
        // Asking for all listed types returns one image per type, keyed by those types in the same
        // order.
        var images = device.MultiCapture(types);
        Assert.Equal(types, images.Keys);
        Assert.All(images.Values, a => Assert.Equal(30, a.Height));
        // Without a type list each call returns one image and the next call moves on: first the
        // normal image, then the upper one.
        Assert.Equal("LtrxNormalImage", Assert.Single(device.MultiCapture(null)).Key.Id);
        Assert.Equal("LtrxUpperImage", Assert.Single(device.MultiCapture(null)).Key.Id);
        device.StopCapturing();
        Assert.False(device.IsStartedCapturing);
    }

    [Fact]
    public async Task ACameraLeftInAnErrorStateFailsToStartAfterItsTimeout()
    {
        using var manager = new KeyenceImagingDeviceManager();
        manager.Initialize();
        var device = Assert.Single(manager.Devices);
        using var system = new Keyence.NET.KglSystem();
        system.find();
        using var camera = new Keyence.NET.KglDevice();
        camera.connect(system.getDeviceInfo(0).getIPAddress());
        // A 500 ms timeout means the start attempt should end well within the 10-second wait
        // below.
        device.Config.Timeout = 500;
        // The error is set through the separate SDK connection to the first found device, before
        // the manager's device is started.
        camera.DeviceParameters["PioCommand"] = "ERROR";
        try
        {
            var start = Task.Run(device.StartCapturing);
            // WhenAny returns the start task only if it finished before the delay, and the camera
            // must not be reported as capturing.
            Assert.Same(start, await Task.WhenAny(start, Task.Delay(10000)));
            Assert.False(device.IsStartedCapturing);
        }
        finally
        {
            // Clears the error state so later use of the camera can start.
            camera.DeviceParameters["PioCommand"] = "NO_ERROR";
        }
    }

    [Fact]
    public void Capture3DImageKindsHaveTheirOwnNamesAndAreFoundByThem()
    {
        var kinds = KeyenceImageType.GetKeyenceImageTypes(KeyenceCaptureMode.CAP3D.ToString()).Take(2).ToList();

        // The names of the first two 3D kinds resolve to indices 43 and 44.
        Assert.Equal(new[] { 43, 44 }, kinds.Select(a => KeyenceImageType.GetImageTypeIndex(a.Name)));
    }

    [Fact]
    public void SettingsFileFilterPairsEachDescriptionWithItsPattern()
    {
        var parts = new KeyenceImagingDeviceConfig().SupportedFileTypeFilter.Split('|');

        // The filter alternates description and pattern, so the odd positions hold the patterns.
        Assert.Equal(new[] { "*.*", "*.xml", "*.ccl" }, parts.Where((_, i) => i % 2 == 1));
    }
}
