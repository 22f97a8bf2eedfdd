using System.Drawing;

namespace Belsarel.VI.Core.Engine;

/// <summary>
/// One line of text found by <see cref="WindowsTextDetector"/>.
/// </summary>
public class WindowsOcrLine
{
    public string Text { get; set; }

    public Rectangle Rect { get; set; }
}
