// Stand-in for Beltevio.StApiDotNET's IStDeviceInfo (camera SDK wrapper): what identifies an opened camera.
namespace Beltevio.StApiDotNET
{
    public interface IStDeviceInfo
    {
        string DisplayName { get; }
    }
}
