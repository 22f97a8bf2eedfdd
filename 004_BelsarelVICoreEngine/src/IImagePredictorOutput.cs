using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// 图像预测器的输出。
    /// </summary>
    public interface IImagePredictorOutput : IImageProcessingOutput
    {
        /// <summary>
        /// 输入图像。
        /// </summary>
        IImage InputImage { get; set; }
    }
}
