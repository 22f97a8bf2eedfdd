/*
 * Holds the adaptive-threshold binarization settings for one score map processing step as a
 * serializable parameter object. Its four values (threshold type, inversion, block size and
 * correction C) start from fixed defaults or are copied from a
 * BinarizationAdaptiveScoreMapProcessing. Each property setter stores its value first and then
 * calls the base class's UpdateRuleBaseParameterEventArgs handler with the rule base type and this
 * object. The step number and the BinarizationAdaptive method kind are passed to the base
 * constructor.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;
using Belsarel.VI.Core.Data;
using Belsarel.VI.App.Common.Resources;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing
{
    /// <summary>
    /// The serialized keys are the DataMember names adaptiveThresholdType, inverse, blockSize and
    /// c, not the C# property names. Renaming a property is harmless, but changing a Name breaks
    /// reading of saved data.
    /// </summary>
    [Serializable]
    [DataContract]
    public class BinarizationAdaptiveScoreMapProcessingParameter : ScoreMapProcessingParameter
    {
        #region 変数定義

        /// <summary>適応的しきい値処理の種類</summary>
        private AdaptiveThresholdType _AdaptiveThresholdType;

        /// <summary>二値化出力を反転させるか</summary>
        private bool _Inverse;

        /// <summary>奇数としてブロックサイズ</summary>
        private int _BlockSize;
        
        /// <summary>しきい値補正値</summary>
        private double _C;

        #endregion

        #region プロパティ定義

        /// <summary>適応的しきい値処理の種類を取得または設定する</summary>
        [DataMember(Name = "adaptiveThresholdType")]
        public AdaptiveThresholdType AdaptiveThresholdType
        {
            get { return _AdaptiveThresholdType; }
            set
            {
                _AdaptiveThresholdType = value;
                // Any AdaptiveThresholdType value is stored without checking. The notification
                // follows the write, so listeners see the new type.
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

        /// <summary>奇数としてブロックサイズを取得または設定する</summary>
        [DataMember(Name = "blockSize")]
        public int BlockSize
        {
            get { return _BlockSize; }
            set
            {
                _BlockSize = value;
                // The block size is described as odd, but any int is stored here, including even
                // or negative values such as 4 or -1. Each write, even of the current value,
                // notifies once.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>しきい値補正値を取得または設定する</summary>
        [DataMember(Name = "c")]
        public double C
        {
            get { return _C; }
            set
            {
                _C = value;
                // C is stored as given, and positive, negative and zero values are all accepted.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        public BinarizationAdaptiveScoreMapProcessingParameter(int number) : base(ScoreMapProcessingMethod.BinarizationAdaptive, number)
        {
            // Defaults are Gauss, not inverted, block size 3 and C 0.0. They are set through the
            // fields, so no notification is raised while constructing.
            this._AdaptiveThresholdType = AdaptiveThresholdType.Gauss;
            this._Inverse = false;
            this._BlockSize = 3;
            this._C = 0.0;
        }

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        /// <param name="binarizationAdaptiveScoreMapProcessing">保存等を行う適応的しきい値処理</param>
        public BinarizationAdaptiveScoreMapProcessingParameter(int number, BinarizationAdaptiveScoreMapProcessing binarizationAdaptiveScoreMapProcessing) : base(ScoreMapProcessingMethod.BinarizationAdaptive, number)
        {
            // A null source throws before any field changes, so no partly filled instance is
            // produced.
            if (binarizationAdaptiveScoreMapProcessing == null)
                throw new ArgumentNullException(MessageResource.CannotProcess + ", " + MessageResource.BecauseNull + ": " + nameof(binarizationAdaptiveScoreMapProcessing));

            // All four values are copied straight from the source object, without validation or
            // notification.
            this._AdaptiveThresholdType = binarizationAdaptiveScoreMapProcessing.AdaptiveThresholdType;
            this._Inverse = binarizationAdaptiveScoreMapProcessing.Inverse;
            this._BlockSize = binarizationAdaptiveScoreMapProcessing.BlockSize;
            this._C = binarizationAdaptiveScoreMapProcessing.C;
        }

        #endregion
    }
}
