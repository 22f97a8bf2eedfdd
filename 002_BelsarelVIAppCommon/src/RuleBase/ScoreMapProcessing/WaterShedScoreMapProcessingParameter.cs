/*
 * Parameters for the watershed step of score-map processing: an upper and a lower threshold. Each
 * setter raises the rule-base update event after storing its value. One constructor starts from
 * defaults and the other copies an existing WaterShedScoreMapProcessing.
 */
using System.Runtime.Serialization;

using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing {

    [DataContract]
    [Serializable]
    public class WaterShedScoreMapProcessingParameter : ScoreMapProcessingParameter {

        private double _UpperThreshold;
        private double _LowerThreshold;

        [DataMember(Name = "upperThreshold")]
        public double UpperThreshold {
            get => this._UpperThreshold;
            set {
                this._UpperThreshold = value;
                // No check keeps the upper threshold above the lower one; any value is stored and
                // reported.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        [DataMember(Name = "lowerThreshold")]
        public double LowerThreshold {
            get => this._LowerThreshold;
            set {
                this._LowerThreshold = value;
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        public WaterShedScoreMapProcessingParameter(int number) : base(ScoreMapProcessingMethod.WaterShed, number) {
            // Defaults are UpperThreshold 0.75 and LowerThreshold 0.25.
            this._UpperThreshold = 0.75;
            this._LowerThreshold = 0.25;
        }

        public WaterShedScoreMapProcessingParameter(int number, WaterShedScoreMapProcessing waterShedScoreMapProcessing) : base(ScoreMapProcessingMethod.WaterShed, number) {
            // A null source throws ArgumentNullException.
            if (waterShedScoreMapProcessing == null) {
                throw new ArgumentNullException(nameof(waterShedScoreMapProcessing));
            }
            // Fields are written directly, so copying from the source raises no update event.
            this._UpperThreshold = waterShedScoreMapProcessing.UpperThreshold;
            this._LowerThreshold = waterShedScoreMapProcessing.LowerThreshold;
        }
    }
}
