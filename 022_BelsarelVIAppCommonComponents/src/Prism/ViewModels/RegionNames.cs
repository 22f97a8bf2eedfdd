namespace Belsarel.VI.App.Common.Components.Prism.ViewModels
{
    /// <summary>リージョン名。</summary>
    public static class RegionNames
    {
        /// <summary>ライセンスウィザードの内容を表示するリージョン。</summary>
        public const string LicenseWizardContent = "LicenseWizardContent";
    }
}
