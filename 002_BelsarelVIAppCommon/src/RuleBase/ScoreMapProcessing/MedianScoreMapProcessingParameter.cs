/*
 * Holds the single kernel size of a median-filter score map processing step as a serializable
 * parameter object. The size starts at 3 or is copied from a MedianScoreMapProcessing. Each
 * property write calls the base class's UpdateRuleBaseParameterEventArgs handler with this object.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;
using Belsarel.VI.App.Common.Resources;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing
{
    [Serializable]
    [DataContract]
    public class MedianScoreMapProcessingParameter : ScoreMapProcessingParameter
    {
        #region 変数定義

        /// <summary>中央値に使用するカーネルサイズ</summary>
        private int _KernelSize;

        #endregion

        #region プロパティ定義

        /// <summary>中央値に使用するカーネルサイズを取得または設定する</summary>
        [DataMember(Name = "kernelSize")]
        public int KernelSize
        {
            get { return _KernelSize; }
            set
            {
                _KernelSize = value;
                // The field is written before the notification. Any int is accepted, and
                // re-setting the same size notifies again.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        public MedianScoreMapProcessingParameter(int number) : base(ScoreMapProcessingMethod.Median, number)
        {
            // Unlike the copying constructor below, this assigns through the KernelSize property,
            // so the setter's notification call runs during construction. It fires only if a
            // handler is already attached at that point.
            this.KernelSize = 3;
        }

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        /// <param name="medianScoreMapProcessing">保存等を行う中央値</param>
        public MedianScoreMapProcessingParameter(int number, MedianScoreMapProcessing medianScoreMapProcessing) : base(ScoreMapProcessingMethod.Median, number)
        {
            // A null source throws before the field is written.
            if (medianScoreMapProcessing == null)
                throw new ArgumentNullException(MessageResource.CannotProcess + ", " + MessageResource.BecauseNull + ": " + nameof(medianScoreMapProcessing));

            // This writes the field directly, so copying raises no notification.
            this._KernelSize = medianScoreMapProcessing.KernelSize;
        }

        #endregion
    }
}
