using Belsarel.VI.Core.Data;
using System.Collections.Generic;

namespace Belsarel.VI.App.Common.Training
{
    /// <summary>
    /// 学習領域考え方を示すインターフェイスです。
    /// </summary>
    public interface ITrainingArea
    {
        /// <summary>
        /// 学習領域考え方種別を取得します。
        /// </summary>
        TrainingAreaType TrainingAreaType { get; }

        /// <summary>
        /// 指定画像に設定された学習領域矩形を取得します。
        /// </summary>
        /// <param name="image">指定画像</param>
        /// <returns>取得した学習領域矩形リスト</returns>
        IReadOnlyList<IBoundingBox> GetROIs(IDatasetImage image);
    }
}
