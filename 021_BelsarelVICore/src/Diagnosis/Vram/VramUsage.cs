namespace Belsarel.VI.Core.Diagnosis.Vram
{
    /// <summary>
    /// プロセスが使っている GPU メモリの量
    /// </summary>
    public class VramUsage
    {
        public double TotalBytes { get; set; }
    }
}
