/*
 * Holds the hue, saturation and value histogram ranges of an HSV luminance classification and
 * turns any change in them into the parent's rule-base update event. Each range reports its own
 * edits through Updated. This class keeps UpdateHistogramRangeParameter subscribed on whichever
 * three ranges it currently holds, whether they came from a constructor, a setter or
 * deserialization. The second constructor copies values out of an existing
 * HSVLuminanceClassification, so edits here do not write back to it.
 */
using System.Runtime.Serialization;

using Belsarel.VI.Core.Prediction.Image.RuleBase.LuminanceClassification;

namespace Belsarel.VI.App.Common.RuleBase.LuminanceClassification {

    [DataContract]
    [Serializable]
    public class HSVLuminanceClassificationParameter : LuminanceClassificationParameter {

        /// <summary>
        /// Each field is meant to hold a range with this parameter's handler attached; the setters
        /// and DeserializeMethod keep that subscription in step with the field.
        /// </summary>
        private HistogramRangeParameter _HueHistogramRangeParameter;
        private HistogramRangeParameter _SaturationHistogramRangeParameter;
        private HistogramRangeParameter _ValueHistogramRangeParameter;

        [DataMember(Name = "hueHistogramRangeParameter")]
        public HistogramRangeParameter HueHistogramRangeParameter {
            get => this._HueHistogramRangeParameter;
            set {
                // Unsubscribing the outgoing range before the field is overwritten stops a
                // discarded range from still raising this parameter's update event.
                this.ForwardHistogramRangeParameter(this._HueHistogramRangeParameter, value);
                this._HueHistogramRangeParameter = value;
                // Replacing a whole range is reported here as one update, separate from the
                // updates raised later by edits inside the new range.
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        [DataMember(Name = "saturationHistogramRangeParameter")]
        public HistogramRangeParameter SaturationHistogramRangeParameter {
            get => this._SaturationHistogramRangeParameter;
            set {
                // Same order as for hue: move the subscription, store the range, then notify.
                this.ForwardHistogramRangeParameter(this._SaturationHistogramRangeParameter, value);
                this._SaturationHistogramRangeParameter = value;
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        [DataMember(Name = "valueHistogramRangeParameter")]
        public HistogramRangeParameter ValueHistogramRangeParameter {
            get => this._ValueHistogramRangeParameter;
            set {
                this.ForwardHistogramRangeParameter(this._ValueHistogramRangeParameter, value);
                this._ValueHistogramRangeParameter = value;
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        /// <summary>
        /// Every channel starts at the HistogramRangeParameter defaults: MinBorder 0.0, MaxBorder
        /// 1.0, IsOutRange false and RateBorder 0.0.
        /// </summary>
        public HSVLuminanceClassificationParameter(int number) : base(LuminanceClassificationMethod.HSV, number) {
            this._HueHistogramRangeParameter = new HistogramRangeParameter();
            this._SaturationHistogramRangeParameter = new HistogramRangeParameter();
            this._ValueHistogramRangeParameter = new HistogramRangeParameter();
            this._HueHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
            this._SaturationHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
            this._ValueHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
        }

        public HSVLuminanceClassificationParameter(int number, HSVLuminanceClassification hsvLuminanceClassification) : base(LuminanceClassificationMethod.HSV, number) {
            // A null source throws ArgumentNullException before any range is built.
            if(hsvLuminanceClassification == null) {
                throw new ArgumentNullException(nameof(hsvLuminanceClassification));
            }
            // Each range is a fresh HistogramRangeParameter copied from the matching source range,
            // so the source is not shared.
            this._HueHistogramRangeParameter = new HistogramRangeParameter(hsvLuminanceClassification.HueHistogramRange);
            this._SaturationHistogramRangeParameter = new HistogramRangeParameter(hsvLuminanceClassification.SaturationHistogramRange);
            this._ValueHistogramRangeParameter = new HistogramRangeParameter(hsvLuminanceClassification.ValueHistogramRange);
            this._HueHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
            this._SaturationHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
            this._ValueHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
            // Set last and through the property, so any handler already on the update event sees a
            // parameter whose three ranges are in place.
            this.ClassName = hsvLuminanceClassification.ClassName;
        }

        [OnDeserialized]
        private void DeserializeMethod(StreamingContext context) {
            // Deserialization skips constructors and Updated is outside the data contract, so
            // handlers must be reattached; removing first means a range that already carries the
            // handler once is not given a second copy.
            this._HueHistogramRangeParameter.Updated -= this.UpdateHistogramRangeParameter;
            this._SaturationHistogramRangeParameter.Updated -= this.UpdateHistogramRangeParameter;
            this._ValueHistogramRangeParameter.Updated -= this.UpdateHistogramRangeParameter;
            this._HueHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
            this._SaturationHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
            this._ValueHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
        }
    }
}
