// Stand-in for Windows.Media.Ocr.OcrResult (WinRT, the OS text recogniser): the lines read in one bitmap.
namespace Windows.Media.Ocr
{
    public sealed class OcrResult
    {
        internal OcrResult(IReadOnlyList<OcrLine> lines)
        {
            Lines = lines;
        }

        public IReadOnlyList<OcrLine> Lines { get; }
    }
}
