namespace Belsarel.VI.Core.Prediction.Image.RuleBase
{
    /// <summary>
    /// ルールベース処理の定数
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// メッセージ
        /// </summary>
        public static class Message
        {
            /// <summary>
            /// ルール番号が連番になっていない
            /// </summary>
            public const string RULE_NUMBER_KEYERROR = "The rule numbers are not a sequence starting at 0.";
        }
    }
}
