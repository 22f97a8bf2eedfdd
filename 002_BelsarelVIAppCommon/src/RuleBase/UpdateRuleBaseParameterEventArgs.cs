using Belsarel.VI.Core.Prediction.Image.RuleBase;

namespace Belsarel.VI.App.Common.RuleBase
{
    /// <summary>
    /// ルールベースパラメータ変更時イベントハンドラ イベント引数
    /// </summary>
    public class UpdateRuleBaseParameterEventArgs : EventArgs
    {
        /// <summary>
        /// ルールベース種別
        /// </summary>
        public RuleBaseType RuleBaseType { get; }

        /// <summary>
        /// ルールベースパラメータ
        /// </summary>
        public IRuleBaseParameter RuleBaseParameter { get; }

        /// <summary>
        /// ルールベースパラメータ変更時イベントハンドラ イベント引数クラスのコンストラクタ
        /// </summary>
        /// <param name="ruleBaseType">ルールベース種別</param>
        /// <param name="ruleBaseParameter">ルールベースパラメータ</param>
        public UpdateRuleBaseParameterEventArgs(RuleBaseType ruleBaseType, IRuleBaseParameter ruleBaseParameter)
        {
            // The event carries the parameter object itself, not its previous values, so a handler
            // reads the current state from it.
            this.RuleBaseType = ruleBaseType;
            this.RuleBaseParameter = ruleBaseParameter;
        }
    }
}
