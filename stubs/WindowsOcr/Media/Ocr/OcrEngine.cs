// Stand-in for Windows.Media.Ocr.OcrEngine (WinRT, the OS text recogniser): reads text with the Tesseract command
// line (`tesseract` on PATH, e.g. Debian's tesseract-ocr plus tesseract-ocr-<lang>) in place of the Windows one.
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using Windows.Foundation;
using Windows.Globalization;
using Windows.Graphics.Imaging;

namespace Windows.Media.Ocr
{
    public sealed class OcrEngine
    {
        private readonly string _tesseractLanguage;

        private OcrEngine(string tesseractLanguage)
        {
            _tesseractLanguage = tesseractLanguage;
        }

        /// <summary>
        /// A recogniser for the language, or null when it cannot read that language (Tesseract missing, or without
        /// data for the language's ISO 639-2 code such as "eng" or "jpn").
        /// </summary>
        public static OcrEngine TryCreateFromLanguage(Language language)
        {
            try
            {
                var code = CultureInfo.GetCultureInfo(language.LanguageTag).ThreeLetterISOLanguageName;
                // The first line is a heading; then one installed language per line.
                var installed = RunTesseractAsync("--list-langs").Result.Split('\n', StringSplitOptions.TrimEntries).Skip(1);
                return installed.Contains(code) ? new OcrEngine(code) : null;
            }
            catch (Exception ex) when (ex is CultureNotFoundException || ex.InnerException is Win32Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the bitmap's words, grouped into lines in reading order.
        /// </summary>
        public async Task<OcrResult> RecognizeAsync(SoftwareBitmap bitmap)
        {
            var path = Path.Combine(Path.GetTempPath(), $"ocr-{Guid.NewGuid():N}.pgm");
            try
            {
                // Binary PGM: what Tesseract reads without an image codec on this side.
                using (var file = File.Create(path))
                {
                    file.Write(Encoding.ASCII.GetBytes($"P5\n{bitmap.PixelWidth} {bitmap.PixelHeight}\n255\n"));
                    file.Write(bitmap.Pixels, 0, bitmap.PixelWidth * bitmap.PixelHeight);
                }
                var tsv = await RunTesseractAsync(path, "-", "-l", _tesseractLanguage, "tsv");
                // Columns: level, page, block, paragraph, line, word, left, top, width, height, conf, text; level 5 is a word.
                var lines = tsv.Split('\n').Skip(1)
                    .Select(row => row.TrimEnd('\r').Split('\t'))
                    .Where(cells => cells.Length == 12 && cells[0] == "5" && cells[11].Trim().Length > 0)
                    .GroupBy(cells => string.Join("/", cells[1..5]))
                    .Select(line => new OcrLine(line.Select(cells => new OcrWord(cells[11],
                        new Rect(int.Parse(cells[6]), int.Parse(cells[7]), int.Parse(cells[8]), int.Parse(cells[9])))).ToList()))
                    .ToList();
                return new OcrResult(lines);
            }
            finally
            {
                File.Delete(path);
            }
        }

        private static async Task<string> RunTesseractAsync(params string[] arguments)
        {
            var startInfo = new ProcessStartInfo("tesseract", arguments)
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            // Tesseract's OpenMP threads slow it down many times over on a busy machine.
            startInfo.Environment["OMP_THREAD_LIMIT"] = "1";
            using var process = Process.Start(startInfo);
            var output = process.StandardOutput.ReadToEndAsync();
            var error = process.StandardError.ReadToEndAsync();
            await process.WaitForExitAsync();
            if (process.ExitCode != 0)
            {
                throw new InvalidOperationException($"tesseract failed ({process.ExitCode}): {await error}");
            }
            return await output;
        }
    }
}
