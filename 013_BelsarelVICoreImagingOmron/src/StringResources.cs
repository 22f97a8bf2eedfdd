namespace Belsarel.VI.Core.Imaging.Omron
{
    /// <summary>
    /// Messages of the Omron devices.
    /// </summary>
    internal static class StringResources
    {
        internal static string DetectionFailed => "Failed to detect Omron cameras.";
    }
}
