using System;
using System.Collections.Generic;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// 图像预测器。
    /// </summary>
    public interface IImagePredictor : IDisposable
    {
        /// <summary>
        /// 预测器类型。
        /// </summary>
        ImagePredictorType Type { get; }

        /// <summary>
        /// 加载模型。
        /// </summary>
        /// <param name="runtimeLocation">Runtime 位置。</param>
        /// <param name="device">设备。</param>
        /// <param name="pythonPath">Python 路径。</param>
        void Load(string runtimeLocation, string device = "", string pythonPath = null);

        /// <summary>
        /// 预测图像。
        /// </summary>
        /// <param name="images">图像。</param>
        IList<IImagePredictorOutput> Predict(IReadOnlyList<IImage> images);

        /// <summary>
        /// 开始测量显存使用量，返回的函数给出设备名和使用量。
        /// </summary>
        Func<(string, double)> ProfileGpuMemoryUsage();
    }
}
