namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// 图像大小计算。
    /// </summary>
    public interface IImageSizeCalculater
    {
    }
}
