namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// 图像分割器。
    /// </summary>
    public interface IImageSegmenter : IImagePredictor
    {
    }
}
