namespace Belsarel.VI.Core.Prediction.Image
{
    /// <summary>
    /// 共通の文字列
    /// </summary>
    public static class GeneralResources
    {
        /// <summary>
        /// 検査結果の区切り文字
        /// </summary>
        public static string TaskInspectorDefaultValue => ",";
    }
}
