/*
 * Immutable record for one piece of detected text: the text, its original form, a region of
 * interest and a score, all fixed at construction.
 */
using System;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Engine;

public class ImageTextDetectorOutputItem : IImageTextDetectorOutputItem
{
    public string Text { get => _text; }
    public string OriginalText { get => _originalText; }
    public IBoundingBox ROI { get => _roi; }
    public double Score { get => _score; }

    private readonly string _text;
    private readonly string _originalText;
    private readonly IBoundingBox _roi;
    private readonly double _score;

    /// <summary>
    /// A null text, original text or region throws ArgumentNullException; the score is stored as
    /// given, with no range check.
    /// </summary>
    public ImageTextDetectorOutputItem(string text, string originalText, IBoundingBox roi, double score)
    {
        _text = text ?? throw new ArgumentNullException(nameof(text));
        _originalText = originalText ?? throw new ArgumentNullException(nameof(originalText));
        _roi = roi ?? throw new ArgumentNullException(nameof(roi));
        _score = score;
    }
}
