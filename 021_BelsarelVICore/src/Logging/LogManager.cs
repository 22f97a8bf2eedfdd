namespace Belsarel.VI.Core.Logging
{
    /// <summary>
    /// アプリケーション全体で使うログ出力先を保持する
    /// </summary>
    public static class LogManager
    {
        /// <summary>
        /// ログ出力先（呼び出し側で差し替え可能）
        /// </summary>
        public static ILogger Logger { get; set; } = new StandardErrorLogger();
    }
}
