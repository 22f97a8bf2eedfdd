/*
 * The values are explicit, so LoggingEventType values cast directly onto these.
 */
namespace Belsarel.VI.Core.Logging
{
    /// <summary>
    /// ログの出力レベル（ネイティブ側のレベル番号 0～3 と同じ並び）
    /// </summary>
    public enum LogLevel
    {
        Debug = 0,
        Information = 1,
        Warning = 2,
        Error = 3
    }
}
