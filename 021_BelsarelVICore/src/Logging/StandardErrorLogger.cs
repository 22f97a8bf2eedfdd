/*
 * Each level method wraps its arguments in a LogEntry and passes it to Log, which formats one line
 * per entry and writes it to standard error.
 */
namespace Belsarel.VI.Core.Logging
{
    /// <summary>
    /// 既定のログ出力先：1 件を時刻とレベル付きの 1 行（例外があればその内容も）として標準エラーに書く
    /// </summary>
    public class StandardErrorLogger : ILogger
    {
        public void Debug(string message, Exception ex = null) => Log(new LogEntry(LogLevel.Debug, message, ex));

        public void Information(string message, Exception ex = null, bool disablePropogate = false) => Log(new LogEntry(LogLevel.Information, message, ex));

        public void Warning(string message, Exception ex = null) => Log(new LogEntry(LogLevel.Warning, message, ex));

        public void Error(string message, Exception ex = null, bool showUI = true, bool disablePropogate = false) => Log(new LogEntry(LogLevel.Error, message, ex), showUI);

        public void Log(LogEntry entry, bool showUI = false)
        {
            // The line starts with the local time to the millisecond and the level name, followed
            // by the message.
            string line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{entry.Level}] {entry.Message}";
            if (entry.Exception != null)
            {
                // Line breaks in the exception text, including the stack trace, become " | ", so
                // every entry stays on a single output line.
                line += " | " + entry.Exception.ToString().Replace(Environment.NewLine, " | ");
            }
            Console.Error.WriteLine(line);
        }
    }
}
