/*
 * Lists the cameras through DeviceProperties and checks two on the first one: setting Exposure
 * after ExposureAuto keeps auto mode on, and setting Gain leaves GainAuto off.
 */
using Belsarel.VI.Core.Imaging.DirectShow;

namespace Belsarel.VI.Tests.Cameras;

public class DirectShowDevicePropertiesTests
{
    [Fact]
    public void ListsTheCamerasAndSetsExposureKeepingItsAutoMode()
    {
        using var properties = new DeviceProperties();
        var cameras = properties.Items.ToList();
        var camera = cameras[0];

        camera.ExposureAuto = true;
        camera.Exposure = -4;
        camera.Gain = 40;

        Assert.Equal(2, cameras.Count);
        Assert.Equal("USB Camera 1", camera.DeviceName);
        Assert.Equal((-4, true, 40, false), (camera.Exposure, camera.ExposureAuto, camera.Gain, camera.GainAuto));
    }
}
