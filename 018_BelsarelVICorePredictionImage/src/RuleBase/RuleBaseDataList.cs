/*
 * Keeps an ordered list of rules that derived classes apply to an image through Process over a
 * range of rule numbers, and keeps each rule's Number equal to its index. Add gives a rule the
 * next number, re-sorts by number and logs an error if the sequence 0, 1, 2, … is broken.
 * Replacing the list through the private setter, or disposing, disposes each contained rule and
 * leaves the field null, after which Count would throw. The KnownType attributes let the data
 * contract serializer resolve the concrete rule types stored behind the interface.
 */
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment;
using Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation;
using Belsarel.VI.Core.Prediction.Image.RuleBase.LuminanceClassification;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase
{
    /// <summary>
    /// ルールベースデータリストの基底クラスです。
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(RuleBaseData))]
    [KnownType(typeof(ImageProcessingData))]
    [KnownType(typeof(ScoreMapProcessingData))]
    [KnownType(typeof(ShapeExtractionData))]
    [KnownType(typeof(AlignmentData))]
    [KnownType(typeof(LuminanceClassificationData))]
    [KnownType(typeof(ImageTransformationData))]
    [KnownType(typeof(BarcodeReaderData))]
    public abstract class RuleBaseDataList : IRuleBaseDataList, IDisposable
    {
        /// <summary>
        /// ルールベースデータリスト
        /// </summary>
        private List<IRuleBaseData> _RuleBaseDatas;
        /// <summary>
        /// ルールベースデータリスト
        /// </summary>
        [DataMember(Name = "ruleBaseDatas")]
        public List<IRuleBaseData> RuleBaseDatas
        {
            get => _RuleBaseDatas;
            private set
            {
                // The rules of the previous list are disposed before the new list is assigned; the
                // release step tolerates a field that is still null.
                ReleaseRulBaseDataList();
                _RuleBaseDatas = value;
            }
        }
        /// <summary>
        /// ルールベースデータの数を取得します。
        /// </summary>
        [IgnoreDataMember]
        public int Count => _RuleBaseDatas.Count;
        /// <summary>
        /// 現在処理中のルールベースデータ番号を取得、設定します。
        /// </summary>
        [IgnoreDataMember]
        public int CurrentIndex { get; set; }

        /// <summary>
        /// インスタンスを生成します。
        /// </summary>
        protected RuleBaseDataList()
        {
            _RuleBaseDatas = new List<IRuleBaseData>();
        }

        /// <summary>
        /// 画像を処理する処理データを追加します。
        /// </summary>
        /// <param name="addRuleBaseData">追加するルール</param>
        /// <exception cref="ArgumentNullException"><paramref name="addRuleBaseData"/>がnullです。</exception>
        public void Add(IRuleBaseData addRuleBaseData)
        {
            if (addRuleBaseData == null)
            {
                throw new ArgumentNullException(nameof(addRuleBaseData));
            }

            // The new rule takes the current count as its number, so it sorts last: with rules
            // numbered 0, 1, 2 it gets 3, and any number it carried before is overwritten.
            addRuleBaseData.Number = Count;

            RuleBaseDatas.Add(addRuleBaseData);

            // 番号の整合性が取れているか確認する。
            Sort();

            // 念のためルールの連番チェック処理。これが引っ掛かる場合はプログラミングミスです。
            if (!CheckNumber())
            {
                // A broken sequence is only logged, not thrown, so the rule stays in the list.
                LogManager.Logger.Error(Constants.Message.RULE_NUMBER_KEYERROR, null, false);
            }
        }

        /// <summary>
        /// 番号を元にソートを行います。
        /// </summary>
        public void Sort()
        {
            _RuleBaseDatas.Sort(new Comparison<IRuleBaseData>((a, b) =>
            {
                // Orders rules by ascending Number; List.Sort is not stable, so rules sharing a
                // number may end up in either order.
                return a.Number - b.Number;
            }));
        }

        /// <summary>
        /// ルールベースデータリスト番号定義と実際の順序が一致しているかチェックします。
        /// </summary>
        /// <returns>順序が一致しているときはtrue</returns>
        public bool CheckNumber()
        {
            int index = 0;
            // The captured counter advances once per element checked, and All stops at the first
            // mismatch: numbers 0, 1, 3 fail at the third element. An empty list returns true.
            return _RuleBaseDatas.All((a) => a.Number == index++);
        }

        /// <summary>
        /// 指定した範囲のルールベース処理を適用して、画像処理を行います。
        /// </summary>
        /// <param name="ruleBaseInputData">入力</param>
        /// <param name="startNumber">開始番号(-2147483648=初め)</param>
        /// <param name="endNumber">終了番号(2147483647=終わり)</param>
        /// <returns>出力</returns>
        public abstract IRuleBaseOutputData Process(IRuleBaseInputData ruleBaseInputData, int startNumber = int.MinValue, int endNumber = int.MaxValue);
        /// <summary>
        /// 入力用のルールベースデータを作成します。
        /// </summary>
        /// <param name="processingImageBuffer">処理画像のリスト</param>
        /// <returns>入力用のルールベースデータを作成</returns>
        public abstract IRuleBaseInputData CreateInputData(ProcessingImageBuffer processingImageBuffer);

        /// <summary>
        /// ルールベースを解放します。
        /// </summary>
        private void ReleaseRulBaseDataList()
        {
            // The comparison with true is false both for a null field and for an empty list, so
            // neither enters the loop.
            if (_RuleBaseDatas?.Any() == true)
            {
                foreach (IRuleBaseData RuleBaseData in _RuleBaseDatas)
                {
                    // Each contained rule is disposed; null entries are skipped.
                    RuleBaseData?.Dispose();
                }
            }

            // The field is left null so a disposed list no longer exposes the disposed rules; the
            // setter assigns the new list right after this.
            _RuleBaseDatas = null;
        }
        /// <summary>
        /// <see cref="IDisposable.Dispose"/>を見てください。
        /// </summary>
        #region IDisposable Support
        private bool _DisposedValue = false;
        protected virtual void Dispose(bool disposing)
        {
            if (!_DisposedValue)
            {
                // Contained rules are disposed only on the disposing path; the flag below still
                // makes a second Dispose do nothing.
                if (disposing)
                {
                    // マネージド状態を破棄します (マネージド オブジェクト)
                    ReleaseRulBaseDataList();
                }

                _DisposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
