namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// 图像分类器。
    /// </summary>
    public interface IImageClassifier : IImagePredictor
    {
    }
}
