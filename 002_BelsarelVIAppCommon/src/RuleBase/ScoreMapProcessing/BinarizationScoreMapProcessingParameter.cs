/*
 * Holds the fixed-threshold binarization settings for one score map processing step as a
 * serializable parameter object. The threshold, the inversion flag and the auto-threshold flag
 * either start from defaults or are copied from a BinarizationScoreMapProcessing. Every setter
 * writes its field and then calls the base class's UpdateRuleBaseParameterEventArgs handler with
 * this object.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;
using Belsarel.VI.App.Common.Resources;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing
{
    /// <summary>
    /// The serialized keys are threshold, inverse and isAutoThreshold, as named in the DataMember
    /// attributes.
    /// </summary>
    [Serializable]
    [DataContract]
    public class BinarizationScoreMapProcessingParameter : ScoreMapProcessingParameter
    {
        #region 変数定義

        /// <summary>しきい値</summary>
        private double _Threshold;

        /// <summary>二値化出力を反転させるか</summary>
        private bool _Inverse;

        /// <summary>自動的にしきい値の最適値を計算するかを表す値</summary>
        private bool _IsAutoThreshold;      
        
        #endregion

        #region プロパティ定義
        
        /// <summary>しきい値を取得または設定する</summary>
        [DataMember(Name = "threshold")]
        public double Threshold
        {
            get { return _Threshold; }
            set
            {
                _Threshold = value;
                // Any double is accepted, with no range check. Setting 0.7 stores 0.7, and the
                // notification that follows carries this object, so handlers read 0.7.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>二値化出力を反転させるかを取得または設定する</summary>
        [DataMember(Name = "inverse")]
        public bool Inverse
        {
            get { return _Inverse; }
            set
            {
                _Inverse = value;
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>自動的にしきい値の最適値を計算するかを表す値を取得または設定する</summary>
        [DataMember(Name = "isAutoThreshold")]
        public bool IsAutoThreshold
        {
            get { return _IsAutoThreshold; }
            set
            {
                _IsAutoThreshold = value;
                // This flag is stored independently of Threshold. Turning it on leaves the stored
                // Threshold value unchanged, and turning it off again gives back the same number.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        public BinarizationScoreMapProcessingParameter(int number) : base(ScoreMapProcessingMethod.Binarization, number)
        {
            // Defaults are threshold 0.5, no inversion and manual threshold. Writing the fields
            // directly means construction raises no notification.
            this._Threshold = 0.5;
            this._Inverse = false;
            this._IsAutoThreshold = false;
        }

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        /// <param name="binarizationScoreMapProcessing">保存等を行うしきい値処理</param>
        public BinarizationScoreMapProcessingParameter(int number, BinarizationScoreMapProcessing binarizationScoreMapProcessing) : base(ScoreMapProcessingMethod.Binarization, number)
        {
            // A null source throws ArgumentNullException before anything is copied.
            if (binarizationScoreMapProcessing == null)
                throw new ArgumentNullException(MessageResource.CannotProcess + ", " + MessageResource.BecauseNull + ": " + nameof(binarizationScoreMapProcessing));

            // The three values are copied unchanged, without notification.
            this._Threshold = binarizationScoreMapProcessing.Threshold;
            this._Inverse = binarizationScoreMapProcessing.Inverse;
            this._IsAutoThreshold = binarizationScoreMapProcessing.IsAutoThreshold;
        }

        #endregion
    }
}
