/*
 * Checks that a composite image parameter, saved with the extension it declares and loaded into a
 * new instance, keeps its device config, tiling and items. It also checks that moving a parameter
 * from a folder device to the video-capture camera and migrating against the live device list
 * passes its friendly name on to that camera.
 */
using Belsarel.VI.Core.Imaging.CompositeImage;
using Belsarel.VI.Core.Imaging.FileSystem;
using Belsarel.VI.Core.Imaging.VideoCapture.Windows;

namespace Belsarel.VI.Tests.Imaging;

public class CompositeImageParameterTests
{
    [Fact]
    public void ParameterSavedAsMcipIsLoadedBackWithItsDeviceConfigAndTiling()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        try
        {
            using var device = new FolderImagingDevice(new FolderImagingDeviceConfig { Name = "Line 1", SourcePath = dir, Timeout = 250 });
            // R2C1 means two rows by one column, which Load reports back as the tiling counts.
            var parameter = new CompositeImageParameter(device) { CompositeImageType = CompositeImageType.GrayTiling, CompositeImageTilingType = CompositeImageTilingType.R2C1 };
            parameter.InitializeItems(device);
            parameter.CompositeImageItems[0].RowIndex = 2;
            // The params subfolder does not exist yet, so this relies on Save creating it.
            var path = Path.Combine(dir, "params", "line1" + CompositeImageParameter.DefaultCompositeImageParameterExtension);

            parameter.Save(path);
            // Load returns the loaded parameter, here kept as a separate object from the one
            // saved.
            var loaded = new CompositeImageParameter().Load(path);

            var config = Assert.IsType<FolderImagingDeviceConfig>(loaded.ImagingDeviceConfig);
            Assert.Equal(("Line 1", dir, 250), (loaded.DeviceName, config.SourcePath, config.Timeout));
            Assert.Equal((CompositeImageType.GrayTiling, 2, 1), (loaded.CompositeImageType, loaded.TilingRowCount, loaded.TilingColumnCount));
            var item = Assert.Single(loaded.CompositeImageItems);
            Assert.True(item.UseItem);
            // The changed row index survives, and the item keeps the "Default" image type.
            Assert.Equal((2, "Default"), (item.RowIndex, item.ImageType.Id));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void ParameterMovedToTheVideoCaptureDeviceCarriesItsFriendlyNameOverOnMigration()
    {
        using var folder = new FolderImagingDevice(new FolderImagingDeviceConfig { SourcePath = "." });
        using var manager = new WindowsDeviceManager();
        manager.Initialize();
        var camera = manager.Devices[0];
        var parameter = new CompositeImageParameter(folder);

        // The parameter now holds a config for the camera, not the folder device.
        parameter.ChangeDevice(camera.Config);
        // The name is set on the parameter's config only, before migration.
        parameter.ImagingDeviceConfig.FriendlyName = "Top camera";
        parameter.Migrate(manager.Devices.ToList());

        Assert.IsType<WindowsDeviceConfig>(parameter.ImagingDeviceConfig);
        Assert.NotSame(camera.Config, parameter.ImagingDeviceConfig);
        // Migration copied the name onto the live camera, while the parameter kept its own config
        // instance.
        Assert.Equal((WindowsDevice.DeviceName, "Top camera"), (parameter.DeviceName, camera.FriendlyName));
    }
}
