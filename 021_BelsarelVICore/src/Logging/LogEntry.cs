/*
 * A log record that cannot change after construction; its constructors set every value.
 */
namespace Belsarel.VI.Core.Logging
{
    /// <summary>
    /// ログ 1 件分の内容
    /// </summary>
    public class LogEntry
    {
        /// <summary>
        /// ログの出力レベル
        /// </summary>
        public LogLevel Level { get; }

        /// <summary>
        /// メッセージ
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// 例外（無い場合は null）
        /// </summary>
        public Exception Exception { get; }

        public LogEntry(LogLevel level, string message, Exception exception = null)
        {
            Level = level;
            Message = message;
            Exception = exception;
        }

        /// <summary>
        /// The cast keeps the numeric value. This works because both enums number Debug to Error as
        /// 0 to 3, so LoggingEventType.Warning (2) becomes LogLevel.Warning.
        /// </summary>
        public LogEntry(LoggingEventType eventType, string message, Exception exception)
            : this((LogLevel)eventType, message, exception)
        {
        }
    }
}
