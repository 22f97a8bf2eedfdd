/*
 * Total, used and free physical memory in megabytes, as filled in by SystemInformation.
 */
namespace Belsarel.VI.Core.Diagnosis
{
    /// <summary>
    /// 物理メモリの量（MB）
    /// </summary>
    public class MemoryMetrics
    {
        public double Total { get; set; }

        public double Used { get; set; }

        public double Free { get; set; }
    }
}
