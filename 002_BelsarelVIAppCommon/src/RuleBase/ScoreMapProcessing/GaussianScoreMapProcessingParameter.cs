/*
 * Holds the Gaussian-blur kernel size and sigma for one score map processing step as a
 * serializable parameter object. Both start from defaults or are copied from a
 * GaussianScoreMapProcessing. Every setter writes its field and then calls the base class's
 * UpdateRuleBaseParameterEventArgs handler with this object.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.App.Common.Resources;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing
{
    [Serializable]
    [DataContract]
    public class GaussianScoreMapProcessingParameter : ScoreMapProcessingParameter
    {
        #region 変数定義

        /// <summary>ガウシアンに使用するカーネルサイズ</summary>
        private int _KernelSize;

        /// <summary>ガウシアンに使用するシグマ値</summary>
        private double _Sigma;

        #endregion

        #region プロパティ定義

        /// <summary>ガウシアンに使用するカーネルサイズを取得または設定する</summary>
        [DataMember(Name = "kernelSize")]
        public int KernelSize
        {
            get { return _KernelSize; }
            set
            {
                _KernelSize = value;
                // Any int is stored, with no check for odd or positive size. A handler called
                // afterwards reads the new value.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>ガウシアンに使用するシグマ値を取得または設定する</summary>
        [DataMember(Name = "sigma")]
        public double Sigma
        {
            get { return _Sigma; }
            set
            {
                _Sigma = value;
                // Sigma is stored as given. Setting 2.5 stores 2.5 and then notifies, even if 2.5
                // was already the value.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        public GaussianScoreMapProcessingParameter(int number) : base(ScoreMapProcessingMethod.Gaussian, number)
        {
            // Defaults are kernel size 3 and sigma 1.0, written to the fields so that no
            // notification fires.
            this._KernelSize = 3;
            this._Sigma = 1.0;
        }

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        /// <param name="gaussianScoreMapProcessing">保存等を行うガウシアン</param>
        public GaussianScoreMapProcessingParameter(int number, GaussianScoreMapProcessing gaussianScoreMapProcessing) : base(ScoreMapProcessingMethod.Gaussian, number)
        {
            // A null source throws ArgumentNullException before anything is copied.
            if (gaussianScoreMapProcessing == null)
                throw new ArgumentNullException(MessageResource.CannotProcess + ", " + MessageResource.BecauseNull + ": " + nameof(gaussianScoreMapProcessing));

            // Both values are copied unchanged, without validation or notification.
            this._KernelSize = gaussianScoreMapProcessing.KernelSize;
            this._Sigma = gaussianScoreMapProcessing.Sigma;
        }

        #endregion
    }
}
