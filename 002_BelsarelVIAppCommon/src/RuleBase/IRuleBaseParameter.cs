using Belsarel.VI.Core.Prediction.Image.RuleBase;
using System;

namespace Belsarel.VI.App.Common.RuleBase
{
    /// <summary>
    /// ルールベース基底インターフェイスです。
    /// </summary>
    public interface IRuleBaseParameter
    {
        /// <summary>
        /// ルールベース設定のパラメーター更新イベントを設定します。
        /// </summary>
        EventHandler<UpdateRuleBaseParameterEventArgs> UpdateRuleBaseParameterEventArgs { get; set; }

        /// <summary>
        /// ルールベース種別を取得します。
        /// </summary>
        RuleBaseType RuleBaseType { get; }

        /// <summary>
        /// タスク番号を取得または設定します。
        /// </summary>
        int Number { get; set; }
    }
}
