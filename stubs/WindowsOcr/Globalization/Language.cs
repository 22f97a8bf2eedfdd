// Stand-in for Windows.Globalization.Language (WinRT, Windows SDK): a BCP-47 language tag.
namespace Windows.Globalization
{
    public sealed class Language
    {
        public Language(string languageTag)
        {
            LanguageTag = languageTag ?? throw new ArgumentNullException(nameof(languageTag));
        }

        public string LanguageTag { get; }
    }
}
