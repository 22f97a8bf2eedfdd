/*
 * Holds one rule's kind and its position number for data contract serialization, and provides a
 * dispose pattern whose overridable Release hook lets derived rule classes free their own
 * resources. Dispose runs Release at most once per instance.
 */
using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase
{
    /// <summary>
    /// ルールデータクラスです。
    /// </summary>
    [Serializable]
    [DataContract]
    public class RuleBaseData : IRuleBaseData, IDisposable
    {
        /// <summary>
        /// ルールの種類
        /// </summary>
        private RuleBaseType _RuleBaseType;
        /// <summary>
        /// ルールの種類
        /// </summary>
        [DataMember(Name = "ruleBaseType")]
        public RuleBaseType RuleBaseType { get => _RuleBaseType; set => _RuleBaseType = value; }
        /// <summary>
        /// 番号
        /// </summary>
        private int _Number;
        /// <summary>
        /// 番号
        /// </summary>
        [DataMember(Name = "number")]
        public int Number { get => _Number; set => _Number = value; }

        /// <summary>
        /// ルールの種類を指定するコンストラクターです。
        /// </summary>
        /// <param name="ruleBaseType">ルールの種類</param>
        public RuleBaseData(RuleBaseType ruleBaseType)
        {
            _RuleBaseType = ruleBaseType;
            // -1 marks the rule as not yet numbered; RuleBaseDataList.Add overwrites Number with
            // the list's current count when the rule is added.
            _Number = -1;
        }

        /// <summary>
        /// ルールの種類また番号を指定するコンストラクターです。
        /// </summary>
        /// <param name="ruleBaseType">ルールの種類</param>
        /// <param name="number">番号</param>
        public RuleBaseData(RuleBaseType ruleBaseType, int number)
        {
            _RuleBaseType = ruleBaseType;
            _Number = number;
        }

        /// <summary>
        /// 解放処理を行います。
        /// </summary>
        protected virtual void Release()
        {

        }

        /// <summary>
        /// <see cref="IDisposable.Dispose"/>を見てください。
        /// </summary>
        #region IDisposable Support
        private bool _DisposedValue = false;
        protected virtual void Dispose(bool disposing)
        {
            // The flag turns every later Dispose call into a no-op, so Release cannot run twice.
            if (!_DisposedValue)
            {
                // Release runs only on the disposing path; a call with false just marks the object
                // as disposed.
                if (disposing)
                {
                    Release();
                }

                _DisposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // The runtime is told not to finalize this object once it has been disposed
            // explicitly.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
