using System;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Windows.Globalization;
using Windows.Graphics.Imaging;
using Windows.Media.Ocr;

namespace Belsarel.VI.Core.Engine;

/// <summary>
/// Text recognizer for one language, backed by the operating system's text recognition (Windows.Media.Ocr).
/// </summary>
public class WindowsTextDetector
{
    private readonly OcrEngine _engine;

    /// <summary>
    /// Language the recognizer reads.
    /// </summary>
    public string LanguageName { get; }

    public WindowsTextDetector(string languageName)
    {
        LanguageName = languageName ?? throw new ArgumentNullException(nameof(languageName));
        _engine = OcrEngine.TryCreateFromLanguage(new Language(languageName));
    }

    /// <summary>
    /// Reads the text lines of an image; each line's rectangle encloses its words.
    /// </summary>
    public async Task<WindowsOcrResult> PredictAsync(IImage image)
    {
        if (image == null)
        {
            throw new ArgumentNullException(nameof(image));
        }
        if (_engine == null)
        {
            throw new PlatformNotSupportedException($"No text recognizer for '{LanguageName}' is available on this system.");
        }
        using var gray = image.CreateGrayscaledImage();
        // The recogniser reads 8-bit pixels: the grey image is scaled from its depth's range to
        // 0-255 and pasted into an 8-bit one.
        gray.ConvertBrightnessAndContrast(gray.ElemSize1 switch { 1 => 1, 2 => 255 / 65535.0, _ => 255 }, 0);
        using var gray8 = OpenCvImage.CreateGrayRectangle(gray.Width, gray.Height, 0);
        gray8.PasteImage(gray, 0, 0);
        using var bitmap = SoftwareBitmap.CreateCopyFromBuffer(gray8.ToDataBytes().AsBuffer(), BitmapPixelFormat.Gray8, gray8.Width, gray8.Height);
        var result = await _engine.RecognizeAsync(bitmap);
        return new WindowsOcrResult
        {
            Lines = result.Lines.Select(line => new WindowsOcrLine
            {
                Text = line.Text,
                Rect = line.Words.Select(word => new Rectangle((int)word.BoundingRect.X, (int)word.BoundingRect.Y, (int)word.BoundingRect.Width, (int)word.BoundingRect.Height)).Aggregate(Rectangle.Union),
            }).ToList(),
        };
    }
}
