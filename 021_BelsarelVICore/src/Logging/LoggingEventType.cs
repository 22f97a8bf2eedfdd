/*
 * These numbers must match LogLevel, because LogEntry converts between the two by casting.
 */
namespace Belsarel.VI.Core.Logging
{
    /// <summary>
    /// ログイベントの種類（ネイティブ側のレベル番号 0～3 と同じ並び）
    /// </summary>
    public enum LoggingEventType
    {
        Debug = 0,
        Information = 1,
        Warning = 2,
        Error = 3
    }
}
