using System.Collections.Generic;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Engine
{
    /// <summary>
    /// 分割器输出。
    /// </summary>
    public interface IImageSegmenterOutput : IImagePredictorOutput
    {
        /// <summary>
        /// 各类的 ScoreMap。
        /// </summary>
        IReadOnlyDictionary<string, IImage> ScoreMaps { get; }
    }
}
