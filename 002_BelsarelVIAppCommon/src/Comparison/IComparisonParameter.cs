using Belsarel.VI.Core.Prediction.Image.Comparison;
using System;

namespace Belsarel.VI.App.Common.Comparison
{

    /// <summary>
    /// 比較設定基底インターフェイスです。
    /// </summary>
    public interface IComparisonParameter
    {
        /// <summary>
        /// 比較設定のパラメーター更新イベントを設定します。
        /// </summary>
        EventHandler<UpdateComparisonParameterEventArgs> UpdateComparisonParameterEventArgs { get; set; }

        /// <summary>
        /// 比較種別を取得します。
        /// </summary>
        ComparisonType ComparisonType { get; }

        /// <summary>
        /// タスク番号を取得または設定します。
        /// </summary>
        int Number { get; set; }
    }
}
