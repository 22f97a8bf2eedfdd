// Stand-in for Windows.Graphics.Imaging.BitmapPixelFormat (WinRT, Windows SDK): the pixel format the callers use.
namespace Windows.Graphics.Imaging
{
    public enum BitmapPixelFormat
    {
        Gray8 = 62,
    }
}
