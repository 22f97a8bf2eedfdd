/*
 * Abstract base for a typed collection of rule-base parameters that each derived class turns into
 * a rule-base data list for a given task. The constructor routes the incoming list through the
 * property setter, which keeps a private copy and exposes it only through a read-only view.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase
{
    /// <summary>
    /// ルールベースパラメータ リストクラス
    /// </summary>
    [DataContract]
    [Serializable]
    public abstract class RuleBaseParameterList : IRuleBaseParameterList
    {
        /// <summary>
        /// ルールベース種別
        /// </summary>
        [DataMember(Name = "ruleBaseType")]
        public RuleBaseType RuleBaseType { get; private set; }

        /// <summary>
        /// ルールベースパラメータ リスト
        /// </summary>
        [DataMember(Name = "ruleBaseParameters")]
        private List<IRuleBaseParameter> _RuleBaseParameters;
        public IReadOnlyList<IRuleBaseParameter> RuleBaseParameters
        {
            get => _RuleBaseParameters;
            // ToList builds a fresh list, so later changes to the caller's list do not reach this
            // object, and a null argument makes ToList throw ArgumentNullException.
            private set => _RuleBaseParameters = value.ToList();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ruleBaseType">ルールベース種別</param>
        /// <param name="ruleBaseParameters">ルールベースパラメータ リスト</param>
        protected RuleBaseParameterList(RuleBaseType ruleBaseType, IReadOnlyList<IRuleBaseParameter> ruleBaseParameters)
        {
            this.RuleBaseType = ruleBaseType;
            this.RuleBaseParameters = ruleBaseParameters;
        }

        /// <summary>
        /// ルールベースデータ リストを作成する
        /// </summary>
        /// <param name="taskData">タスクデータ</param>
        /// <returns>ルールベースデータ リスト</returns>
        public abstract IRuleBaseDataList CreateRuleBaseDataList(TaskData taskData);
    }
}
