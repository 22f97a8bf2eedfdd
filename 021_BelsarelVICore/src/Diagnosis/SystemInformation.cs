/*
 * Reads memory figures from the garbage collector's GCMemoryInfo and converts them to megabytes.
 */
namespace Belsarel.VI.Core.Diagnosis
{
    /// <summary>
    /// 実行中のマシンの情報
    /// </summary>
    public static class SystemInformation
    {
        /// <summary>
        /// 物理メモリの総量・使用量・空き容量（MB）を取得する
        /// </summary>
        public static MemoryMetrics GetMemoryMetrics()
        {
            var info = GC.GetGCMemoryInfo();
            // Dividing by 1024 twice turns bytes into megabytes, so 8589934592 bytes becomes 8192.
            // Free is not read; it is derived as total minus used.
            double total = info.TotalAvailableMemoryBytes / 1024.0 / 1024.0;
            double used = info.MemoryLoadBytes / 1024.0 / 1024.0;
            return new MemoryMetrics { Total = total, Used = used, Free = total - used };
        }
    }
}
