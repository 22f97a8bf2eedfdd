namespace Belsarel.VI.App.Common.Components.Model.Licensing
{
    /// <summary>ライセンスの対象となる製品 SKU。</summary>
    public static class Skus
    {
        /// <summary>VI Pro。</summary>
        public const string VifjPro = "VifjPro";
    }
}
