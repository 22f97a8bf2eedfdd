/*
 * Holds the red, green and blue histogram ranges of an RGB luminance classification and forwards
 * any change in them as the parent's rule-base update event. Each range reports its own edits
 * through Updated. This class keeps UpdateHistogramRangeParameter attached to the three ranges it
 * currently holds, through both constructors, the property setters and deserialization. Built from
 * an RGBLuminanceClassification, it copies the values into new ranges and does not share objects
 * with the source.
 */
using System.Runtime.Serialization;

using Belsarel.VI.Core.Prediction.Image.RuleBase.LuminanceClassification;

namespace Belsarel.VI.App.Common.RuleBase.LuminanceClassification {

    [DataContract]
    [Serializable]
    public class RGBLuminanceClassificationParameter : LuminanceClassificationParameter {

        /// <summary>
        /// Every held range should carry this parameter's handler exactly once; the code below
        /// keeps that true when ranges are created, replaced or deserialized.
        /// </summary>
        private HistogramRangeParameter _RedHistogramRangeParameter;
        private HistogramRangeParameter _GreenHistogramRangeParameter;
        private HistogramRangeParameter _BlueHistogramRangeParameter;

        [DataMember(Name = "redHistogramRangeParameter")]
        public HistogramRangeParameter RedHistogramRangeParameter {
            get => this._RedHistogramRangeParameter;
            set {
                // The old range is unsubscribed while the field still refers to it; swapping these
                // lines would leave the old range raising this parameter's event.
                this.ForwardHistogramRangeParameter(this._RedHistogramRangeParameter, value);
                this._RedHistogramRangeParameter = value;
                // Assigning a new range counts as one update by itself, before any edit is made
                // inside it.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        [DataMember(Name = "greenHistogramRangeParameter")]
        public HistogramRangeParameter GreenHistogramRangeParameter {
            get => this._GreenHistogramRangeParameter;
            set {
                // Same sequence as red: move the subscription, store the range, notify.
                this.ForwardHistogramRangeParameter(this._GreenHistogramRangeParameter, value);
                this._GreenHistogramRangeParameter = value;
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        [DataMember(Name = "blueHistogramRangeParameter")]
        public HistogramRangeParameter BlueHistogramRangeParameter {
            get => this._BlueHistogramRangeParameter;
            set {
                this.ForwardHistogramRangeParameter(this._BlueHistogramRangeParameter, value);
                this._BlueHistogramRangeParameter = value;
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// All three channels start at MinBorder 0.0, MaxBorder 1.0, IsOutRange false and
        /// RateBorder 0.0.
        /// </summary>
        public RGBLuminanceClassificationParameter(int number) : base(LuminanceClassificationMethod.RGB, number) {
            this._RedHistogramRangeParameter = new HistogramRangeParameter();
            this._GreenHistogramRangeParameter = new HistogramRangeParameter();
            this._BlueHistogramRangeParameter = new HistogramRangeParameter();
            this._RedHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
            this._GreenHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
            this._BlueHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
        }

        public RGBLuminanceClassificationParameter(int number, RGBLuminanceClassification rgbLuminanceClassification) : base(LuminanceClassificationMethod.RGB, number) {
            // A null source throws ArgumentNullException before any range is created.
            if(rgbLuminanceClassification == null) {
                throw new ArgumentNullException(nameof(rgbLuminanceClassification));
            }
            // New ranges built from the source values, so edits here leave the source
            // classification unchanged.
            this._RedHistogramRangeParameter = new HistogramRangeParameter(rgbLuminanceClassification.RedHistogramRange);
            this._GreenHistogramRangeParameter = new HistogramRangeParameter(rgbLuminanceClassification.GreenHistogramRange);
            this._BlueHistogramRangeParameter = new HistogramRangeParameter(rgbLuminanceClassification.BlueHistogramRange);
            this._RedHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
            this._GreenHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
            this._BlueHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
            // Assigned last through the property, so a handler already on the update event sees
            // all three ranges in place.
            this.ClassName = rgbLuminanceClassification.ClassName;
        }

        [OnDeserialized]
        private void DeserializeMethod(StreamingContext context) {
            // Constructors do not run on deserialization and Updated is not serialized, so the
            // handlers are reattached here; the removals keep a range that already has the handler
            // from getting it twice.
            this._RedHistogramRangeParameter.Updated -= this.UpdateHistogramRangeParameter;
            this._GreenHistogramRangeParameter.Updated -= this.UpdateHistogramRangeParameter;
            this._BlueHistogramRangeParameter.Updated -= this.UpdateHistogramRangeParameter;
            this._RedHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
            this._GreenHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
            this._BlueHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
        }
    }
}
