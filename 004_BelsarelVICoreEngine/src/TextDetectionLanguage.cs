/*
 * Holds two-letter ISO 639-1 codes that name text detection languages.
 */
namespace Belsarel.VI.Core.Engine
{
    public static class TextDetectionLanguage
    {
        public const string English = "en";
        public const string Japanese = "ja";
    }
}
