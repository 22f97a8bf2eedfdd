// Stand-in for Windows.Media.Ocr.OcrLine (WinRT, the OS text recogniser): one line of words.
namespace Windows.Media.Ocr
{
    public sealed class OcrLine
    {
        internal OcrLine(IReadOnlyList<OcrWord> words)
        {
            Words = words;
            Text = string.Join(" ", words.Select(word => word.Text));
        }

        public string Text { get; }

        public IReadOnlyList<OcrWord> Words { get; }
    }
}
