using System.Collections.Generic;

namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// 图像文本检测输出。
    /// </summary>
    public interface IImageTextDetectorOutput : IImagePredictorOutput
    {
        /// <summary>
        /// 检测到的文本。
        /// </summary>
        IEnumerable<IImageTextDetectorOutputItem> Items { get; }
    }
}
