using Belsarel.VI.Core.Prediction.Image.RuleBase;
using System.Collections.Generic;

namespace Belsarel.VI.App.Common.RuleBase
{
    /// <summary>
    /// ルールベースパラメーターリストインターフェイスです。
    /// </summary>
    public interface IRuleBaseParameterList
    {
        /// <summary>
        /// ルールベース種別を取得します。
        /// </summary>
        RuleBaseType RuleBaseType { get; }

        /// <summary>
        /// ルールベース設定リストを取得します。
        /// </summary>
        IReadOnlyList<IRuleBaseParameter> RuleBaseParameters { get; }

        /// <summary>
        /// ルールベースデータ一覧を生成します。
        /// </summary>
        /// <param name="taskData">タスクデータ</param>
        /// <returns>生成した、ルールベースデータ一覧</returns>
        IRuleBaseDataList CreateRuleBaseDataList(TaskData taskData);
    }
}
