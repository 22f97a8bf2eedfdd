namespace Belsarel.VI.Core.Imaging.Keyence
{
    /// <summary>
    /// Capture modes of the camera. The member names are the values the camera reports, compared through
    /// ToString().
    /// </summary>
    public enum KeyenceCaptureMode
    {
        STD,
        LTRX_Normal,
        MLSP,
        SPRF,
        CAP3D
    }
}
