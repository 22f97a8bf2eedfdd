using System.Collections.Generic;

namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// 图像分类器的输出。
    /// </summary>
    public interface IImageClassifierOutput : IImagePredictorOutput
    {
        /// <summary>
        /// 各类的评分。
        /// </summary>
        IReadOnlyDictionary<string, double> Scores { get; }

        /// <summary>
        /// 最佳类名。
        /// </summary>
        string BestClassName { get; }
    }
}
