/*
 * Holds the single grayscale histogram range of a luminance classification and turns any change in
 * it into the parent's rule-base update event. The range reports its own edits through Updated.
 * Each constructor, the setter and the post-deserialization hook keep
 * UpdateHistogramRangeParameter subscribed on whichever range is currently held.
 */
using System.Runtime.Serialization;

using Belsarel.VI.Core.Prediction.Image.RuleBase.LuminanceClassification;

namespace Belsarel.VI.App.Common.RuleBase.LuminanceClassification {

    [DataContract]
    [Serializable]
    public class GrayscaleLuminanceClassificationParameter : LuminanceClassificationParameter {

        private HistogramRangeParameter _GrayScaleHistogramRangeParameter;

        [DataMember(Name = "grayScaleHistogramRangeParameter")]
        public HistogramRangeParameter GrayScaleHistogramRangeParameter {
            get => this._GrayScaleHistogramRangeParameter;
            set {
                // The subscription moves before the field is overwritten, because afterwards the
                // old range could no longer be unsubscribed and would keep raising this
                // parameter's update event.
                this.ForwardHistogramRangeParameter(this._GrayScaleHistogramRangeParameter, value);
                this._GrayScaleHistogramRangeParameter = value;
                this.UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(this.RuleBaseType, this));
            }
        }

        public GrayscaleLuminanceClassificationParameter(int number) : base(LuminanceClassificationMethod.Grayscale, number) {
            this._GrayScaleHistogramRangeParameter = new HistogramRangeParameter();
            this._GrayScaleHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
        }

        public GrayscaleLuminanceClassificationParameter(int number, GrayscaleLuminanceClassification grayscaleLuminanceClassification) : base(LuminanceClassificationMethod.Grayscale, number) {
            if(grayscaleLuminanceClassification == null) {
                throw new ArgumentNullException(nameof(grayscaleLuminanceClassification));
            }
            // The range is a new HistogramRangeParameter built from the source's values, so later
            // edits here do not change the source classification.
            this._GrayScaleHistogramRangeParameter = new HistogramRangeParameter(grayscaleLuminanceClassification.GrayScaleHistogramRange);
            this._GrayScaleHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
            // Set through the property, so any handler already attached to the update event is
            // notified once the range is in place.
            this.ClassName = grayscaleLuminanceClassification.ClassName;
        }

        [OnDeserialized]
        private void DeserializeMethod(StreamingContext context) {
            // Deserialization does not run these constructors and Updated is not part of the data
            // contract, so the handler is reattached here; removing it first keeps a range that
            // already has it from getting a second copy.
            this._GrayScaleHistogramRangeParameter.Updated -= this.UpdateHistogramRangeParameter;
            this._GrayScaleHistogramRangeParameter.Updated += this.UpdateHistogramRangeParameter;
        }
    }
}
