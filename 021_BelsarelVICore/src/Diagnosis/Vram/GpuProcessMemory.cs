/*
 * Totals a process's GPU memory. The constructor opens two read-only performance counters for each
 * instance whose name starts with pid_<id>_, GetValue adds up their raw values, and Dispose
 * releases them.
 */
using System.Diagnostics;

namespace Belsarel.VI.Core.Diagnosis.Vram
{
    /// <summary>
    /// 指定プロセスの GPU メモリ使用量を Windows のパフォーマンスカウンター（GPU Process Memory）から読む
    /// </summary>
    public class GpuProcessMemory : IDisposable
    {
        private readonly List<PerformanceCounter> _Counters = new();

        public GpuProcessMemory(int processId)
        {
            var category = new PerformanceCounterCategory("GPU Process Memory");
            // Several instances can match, and each one adds its own pair of counters. If none
            // match, GetValue returns 0.
            foreach (var instance in category.GetInstanceNames().Where(name => name.StartsWith($"pid_{processId}_", StringComparison.Ordinal)))
            {
                _Counters.Add(new PerformanceCounter("GPU Process Memory", "Dedicated Usage", instance, true));
                _Counters.Add(new PerformanceCounter("GPU Process Memory", "Shared Usage", instance, true));
            }
        }

        /// <summary>
        /// 現在の使用量を取得する
        /// </summary>
        public VramUsage GetValue()
        {
            // RawValue is read fresh on every call, and dedicated and shared usage are added into
            // one total.
            return new VramUsage { TotalBytes = _Counters.Sum(counter => (double)counter.RawValue) };
        }

        public void Dispose()
        {
            _Counters.ForEach(counter => counter.Dispose());
            // Clearing the list after disposing means that a later GetValue reads no disposed
            // counters and returns 0.
            _Counters.Clear();
        }
    }
}
