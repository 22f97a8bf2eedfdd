// Stand-in for Windows.Media.Ocr.OcrWord (WinRT, the OS text recogniser): one recognised word.
using Windows.Foundation;

namespace Windows.Media.Ocr
{
    public sealed class OcrWord
    {
        internal OcrWord(string text, Rect boundingRect)
        {
            Text = text;
            BoundingRect = boundingRect;
        }

        public string Text { get; }

        public Rect BoundingRect { get; }
    }
}
