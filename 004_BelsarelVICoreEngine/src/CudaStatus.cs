namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// CUDA 的状态，数值由原生库给出。
    /// </summary>
    public enum CudaStatus
    {
    }
}
