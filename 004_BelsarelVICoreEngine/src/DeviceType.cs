/*
 * Names four device kinds; their underlying values run from zero in declaration order.
 */
namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// 设备类型。
    /// </summary>
    public enum DeviceType
    {
        CPU,
        GPU,
        iGPU,
        MYRIAD,
    }
}
