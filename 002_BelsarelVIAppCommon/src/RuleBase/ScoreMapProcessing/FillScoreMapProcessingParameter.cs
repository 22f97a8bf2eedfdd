/*
 * Holds the minimum and maximum area of one fill step in score map processing as a serializable
 * parameter object. Both values start from defaults or are copied from a FillScoreMapProcessing.
 * Each setter stores its value and then calls the base class's UpdateRuleBaseParameterEventArgs
 * handler with this object.
 */
using System;
using System.Runtime.Serialization;
using Belsarel.VI.App.Common.Resources;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing
{
    [Serializable]
    [DataContract]
    public class FillScoreMapProcessingParameter : ScoreMapProcessingParameter
    {
        #region 変数定義

        /// <summary>最小面積</summary>
        private int _MinArea;

        /// <summary>最大面積</summary>
        private int _MaxArea;

        #endregion

        #region プロパティ定義

        /// <summary>最小面積を取得または設定する</summary>
        [DataMember(Name = "minArea")]
        public int MinArea
        {
            get { return _MinArea; }
            set
            {
                _MinArea = value;
                // No comparison with MaxArea is made, so a minimum above the maximum is kept. The
                // notification comes after the write.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>最大面積を取得または設定する</summary>
        [DataMember(Name = "maxArea")]
        public int MaxArea
        {
            get { return _MaxArea; }
            set
            {
                _MaxArea = value;
                // Any int, including int.MinValue, is stored and followed by one notification.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        #endregion

        #region コンストラクタ

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        public FillScoreMapProcessingParameter(int number) : base(ScoreMapProcessingMethod.Fill, number)
        {
            // The fields are set directly, so constructing raises no notification.
            this._MinArea = 0;
            // The maximum starts at int.MinValue while the minimum starts at 0, and that pair is
            // stored as it is.
            this._MaxArea = int.MinValue;
        }

        /// <summary>このクラスの新しいインスタンスを初期化する</summary>
        /// <param name="number">処理の番号</param>
        /// <param name="fillScoreMapProcessing">保存等を行う塗りつぶし</param>
        public FillScoreMapProcessingParameter(int number, FillScoreMapProcessing fillScoreMapProcessing) : base(ScoreMapProcessingMethod.Fill, number)
        {
            // A null source throws before either field is written.
            if (fillScoreMapProcessing == null)
                throw new ArgumentNullException(MessageResource.CannotProcess + ", " + MessageResource.BecauseNull + ": " + nameof(fillScoreMapProcessing));

            // Both areas are copied unchanged and without notification.
            this._MinArea = fillScoreMapProcessing.MinArea;
            this._MaxArea = fillScoreMapProcessing.MaxArea;
        }

        #endregion
    }
}
