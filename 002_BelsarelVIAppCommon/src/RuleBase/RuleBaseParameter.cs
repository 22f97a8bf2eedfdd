/*
 * Holds the state shared by rule-base parameters: a rule-base type fixed at construction, a
 * number, and a nullable update callback that the derived classes invoke after a setting changes.
 * The callback is left out of the data contract and no constructor here sets it, so it stays null
 * until a listener attaches one.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase
{
    /// <summary>
    /// ルールベースパラメータ
    /// </summary>
    [DataContract]
    [Serializable]
    public abstract class RuleBaseParameter : IRuleBaseParameter
    {
        private RuleBaseType _RuleBaseType;
        private int _Number;

        /// <summary>
        /// 変数更イベントハンドラ
        /// </summary>
        [IgnoreDataMember]
        public EventHandler<UpdateRuleBaseParameterEventArgs>? UpdateRuleBaseParameterEventArgs { get; set; }

        /// <summary>
        /// ルールベース種別
        /// </summary>
        [DataMember(Name = "ruleBaseType")]
        public RuleBaseType RuleBaseType
        {
            get => _RuleBaseType;
            private set => _RuleBaseType = value;
        }

        /// <summary>
        /// 番号
        /// </summary>
        [DataMember(Name = "number")]
        public int Number
        {
            get => _Number;
            // Unlike the threshold setters in the derived shape classes, changing Number raises no
            // update callback.
            set => _Number = value;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ruleBaseType">ルールベース種別</param>
        /// <param name="number">番号</param>
        protected RuleBaseParameter(RuleBaseType ruleBaseType, int number)
        {
            _RuleBaseType = ruleBaseType;
            _Number = number;
        }
    }
}
