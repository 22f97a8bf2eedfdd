namespace Belsarel.VI.Core.Prediction.Image
{
    /// <summary>
    /// 画像処理のメッセージ
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// 処理に失敗した
        /// </summary>
        public static string ExceptionProcessingUnsuccessful => "The processing was unsuccessful.";
    }
}
