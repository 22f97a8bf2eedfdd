/*
 * Times named sections. Start stores a Stopwatch timestamp for a key, and End logs the
 * milliseconds elapsed since then, so End must get exactly the key that Start got. GenerateID
 * builds such keys. Optional values are logged only while IsValidOptional is true.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Diagnosis
{
    /// <summary>
    /// 名前を付けた区間の処理時間を計測し、Debug レベルでログに出力する
    /// </summary>
    public static class Profiler
    {
        private static readonly ConcurrentDictionary<string, long> _Starts = new();

        /// <summary>
        /// 任意の計測値（GPU メモリ使用量など）を出力するか
        /// </summary>
        public static bool IsValidOptional { get; set; }

        /// <summary>
        /// 区間名・補足・識別子から計測 ID を作る
        /// </summary>
        public static string GenerateID(string name, string suffix = null, string extra = null)
        {
            // Null or empty parts are dropped, so GenerateID("Predict", null, "A") gives "Predict
            // - A".
            return string.Join(" - ", new[] { name, suffix, extra }.Where(s => !string.IsNullOrEmpty(s)));
        }

        /// <summary>
        /// 区間の計測を開始する
        /// </summary>
        public static void Start(string key)
        {
            // Starting a key that is already running replaces its earlier timestamp.
            _Starts[key] = Stopwatch.GetTimestamp();
        }

        /// <summary>
        /// 区間の計測を終了し、経過時間を出力する
        /// </summary>
        public static void End(string pId)
        {
            // TryRemove means that an End with no matching Start, or a second End for the same
            // key, logs nothing.
            if (_Starts.TryRemove(pId, out long start))
            {
                LogManager.Logger.Debug($"[Profiler] {pId}: {Stopwatch.GetElapsedTime(start).TotalMilliseconds:F3} ms");
            }
        }

        /// <summary>
        /// 任意の計測値を出力する
        /// </summary>
        public static void Optional(string key, double value)
        {
            if (IsValidOptional)
            {
                LogManager.Logger.Debug($"[Profiler] {key}: {value}");
            }
        }
    }
}
