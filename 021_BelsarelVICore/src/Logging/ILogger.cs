/*
 * Logging target with one method per level, plus Log for an entry that has already been built.
 * LogManager uses StandardErrorLogger unless it is replaced.
 */
namespace Belsarel.VI.Core.Logging
{
    /// <summary>
    /// ログ出力先
    /// </summary>
    public interface ILogger
    {
        void Debug(string message, Exception ex = null);

        void Information(string message, Exception ex = null, bool disablePropogate = false);

        void Warning(string message, Exception ex = null);

        /// <param name="showUI">画面にも表示するか（画面を持つ出力先のみ）</param>
        void Error(string message, Exception ex = null, bool showUI = true, bool disablePropogate = false);

        void Log(LogEntry entry, bool showUI = false);
    }
}
