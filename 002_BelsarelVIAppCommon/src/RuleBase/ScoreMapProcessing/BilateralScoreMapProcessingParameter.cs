/*
 * Holds the bilateral-filter settings for one score map processing step as a serializable
 * parameter object. Values come either from fixed defaults or from an existing
 * BilateralScoreMapProcessing. Every property write stores the value and then calls the base
 * class's UpdateRuleBaseParameterEventArgs handler with this object. The step number and the
 * Bilateral method kind are passed to the base constructor.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;
using Belsarel.VI.App.Common.Resources;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing
{
    /// <summary>
    /// The DataMember names below (d, sigmaSpace, sigmaColor) are the serialized keys, so changing
    /// them stops previously saved data from mapping onto these properties.
    /// </summary>
    [Serializable]
    [DataContract]
    public class BilateralScoreMapProcessingParameter : ScoreMapProcessingParameter
    {
        #region 変数定義

        /// <summary>画像フィルタリングに使用される近傍の直径</summary>
        private int _D;

        /// <summary>強度の差が大きいと、2つの異なるピクセル値を一緒にぼかすことによって生じるそれらの間の大きな差を防ぐために、より多くの外観を確保するかをシグマ値</summary>
        private double _SigmaSpace;

        /// <summary>参考となる画像を渡すときに、どの画素までフィルタリングの対象とするかを決める値</summary>
        private double _SigmaColor;

        #endregion

        #region プロパティ定義

        /// <summary>画像フィルタリングに使用される近傍の直径を取得または設定する</summary>
        [DataMember(Name = "d")]
        public int D
        {
            get { return _D; }
            set
            {
                _D = value;
                // Runs after the field write, so a handler reading D sees the new value: setting D
                // to 5 stores 5, then notifies. With no handler attached, the null-conditional
                // call does nothing. No range check is made, and assigning an unchanged value
                // still notifies.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>強度の差が大きいと、2つの異なるピクセル値を一緒にぼかすことによって生じるそれらの間の大きな差を防ぐために、より多くの外観を確保するかをシグマ値を取得または設定する</summary>
        [DataMember(Name = "sigmaSpace")]
        public double SigmaSpace
        {
            get { return _SigmaSpace; }
            set
            {
                _SigmaSpace = value;
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>参考となる画像を渡すときに、どの画素までフィルタリングの対象とするかを決める値を取得または設定する</summary>
        [DataMember(Name = "sigmaColor")]
        public double SigmaColor
        {
            get { return _SigmaColor; }
            set
            {
                _SigmaColor = value;
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        public BilateralScoreMapProcessingParameter(int number) : base(ScoreMapProcessingMethod.Bilateral, number)
        {
            // Defaults are written to the fields rather than the properties, so construction
            // raises no update notification.
            this._D = 3;
            this._SigmaSpace = 10.0;
            this._SigmaColor = 10.0;
        }

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        /// <param name="bilateralScoreMapProcessing">保存等を行うバイラテラル関数</param>
        public BilateralScoreMapProcessingParameter(int number, BilateralScoreMapProcessing bilateralScoreMapProcessing) : base(ScoreMapProcessingMethod.Bilateral, number)
        {
            // A null source is rejected before any field is copied. The message joins two resource
            // strings with the parameter name.
            if (bilateralScoreMapProcessing == null)
                throw new ArgumentNullException(MessageResource.CannotProcess + ", " + MessageResource.BecauseNull + ": " + nameof(bilateralScoreMapProcessing));

            // The three values are copied as they are, without validation, and without
            // notification because the fields are set directly.
            this._D = bilateralScoreMapProcessing.D;
            this._SigmaSpace = bilateralScoreMapProcessing.SigmaSpace;
            this._SigmaColor = bilateralScoreMapProcessing.SigmaColor;
        }

        #endregion
    }
}
