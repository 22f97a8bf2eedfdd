/*
 * Holds the single kernel size of a mean-filter score map processing step as a serializable
 * parameter object. The size starts at 3 or is copied from a MeanScoreMapProcessing. Each property
 * write calls the base class's UpdateRuleBaseParameterEventArgs handler with this object.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.App.Common.Resources;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing
{
    [Serializable]
    [DataContract]
    public class MeanScoreMapProcessingParameter : ScoreMapProcessingParameter
    {
        #region 変数定義

        /// <summary>平均に使用するカーネルサイズ</summary>
        private int _KernelSize;

        #endregion

        #region プロパティ定義

        /// <summary>平均に使用するカーネルサイズを取得または設定する</summary>
        [DataMember(Name = "kernelSize")]
        public int KernelSize
        {
            get { return _KernelSize; }
            set
            {
                _KernelSize = value;
                // This runs after the field write, so a handler sees the new size. Nothing here
                // limits the size's range or parity.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        public MeanScoreMapProcessingParameter(int number) : base(ScoreMapProcessingMethod.Mean, number)
        {
            // Writing the field rather than the property keeps construction free of notifications.
            this._KernelSize = 3;
        }

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        /// <param name="meanScoreMapProcessing">保存等を行う平均</param>
        public MeanScoreMapProcessingParameter(int number, MeanScoreMapProcessing meanScoreMapProcessing) : base(ScoreMapProcessingMethod.Mean, number)
        {
            // A null source throws ArgumentNullException before copying.
            if (meanScoreMapProcessing == null)
                throw new ArgumentNullException(MessageResource.CannotProcess + ", " + MessageResource.BecauseNull + ": " + nameof(meanScoreMapProcessing));

            // The source's kernel size is copied as it is, without notification.
            this._KernelSize = meanScoreMapProcessing.KernelSize;
        }

        #endregion
    }
}
