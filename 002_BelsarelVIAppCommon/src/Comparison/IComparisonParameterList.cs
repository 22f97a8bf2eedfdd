using Belsarel.VI.Core.Prediction.Image.Comparison;
using System.Collections.Generic;

namespace Belsarel.VI.App.Common.Comparison
{
    /// <summary>
    /// 比較設定一覧のインターフェイスです。
    /// </summary>
    public interface IComparisonParameterList
    {
        /// <summary>
        /// 比較種別を取得します。
        /// </summary>
        ComparisonType ComparisonType { get; }
        /// <summary>
        /// 比較設定リストを取得します。
        /// </summary>
        IReadOnlyList<IComparisonParameter> ComparisonParameters { get; }

        /// <summary>
        /// 比較データ一覧を生成します。
        /// </summary>
        /// <param name="taskData">タスクデータ</param>
        /// <returns>生成した、比較データ一覧</returns>
        IComparisonDataList CreateComparisonDataList(TaskData taskData);
    }
}
