/*
 * Converts between the editable luminance-classification parameters and the
 * LuminanceClassificationDataList used for prediction, in both directions, and carries the name
 * used for unknown classes. CreateRuleBaseDataList builds data from the current parameters.
 * DataToParameter builds a new parameter list from data. In both directions an Input step is
 * represented by data whose classification is null, and items of any other kind are dropped. The
 * KnownType attributes let the data contract serializer restore each concrete parameter type from
 * the base-typed list.
 */
using System.Runtime.Serialization;

using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.LuminanceClassification;

namespace Belsarel.VI.App.Common.RuleBase.LuminanceClassification {

    [DataContract]
    [KnownType(typeof(InputLuminanceClassificationParameter))]
    [KnownType(typeof(GrayscaleLuminanceClassificationParameter))]
    [KnownType(typeof(RGBLuminanceClassificationParameter))]
    [KnownType(typeof(HSVLuminanceClassificationParameter))]
    [Serializable]
    public class LuminanceClassificationParameterList : RuleBaseParameterList {

        /// <summary>
        /// Passed unchanged into the data list and read back from it in DataToParameter.
        /// </summary>
        [DataMember(Name = "unknownClassName")]
        public string UnknownClassName { get; set; }

        public LuminanceClassificationParameterList(IReadOnlyList<LuminanceClassificationParameter> luminanceClassificationParameters, string unknownClassName) : base(RuleBaseType.LuminanceClassification, luminanceClassificationParameters) {
            this.UnknownClassName = unknownClassName;
        }

        /// <summary>
        /// Each parameter is matched by concrete type and turned into data of the same method with
        /// the same Number and ClassName, with the ranges copied through ToHistogramRange. For
        /// example, [Input #0, Grayscale #1 "A"] gives two entries in that order: Input with null
        /// classification, then Grayscale holding "A" and a copy of its range. A parameter of no
        /// listed type adds nothing, and taskData is not read.
        /// </summary>
        public override IRuleBaseDataList CreateRuleBaseDataList(TaskData taskData) {
            var ruleBaseDataList = new LuminanceClassificationDataList(this.UnknownClassName);
            foreach(var ruleBaseParameter in this.RuleBaseParameters) {
                LuminanceClassificationData luminanceClassificationData;
                if(ruleBaseParameter is InputLuminanceClassificationParameter inputLuminanceClassificationParameter) {
                    // The input step carries no classification. It is stored with method Input
                    // and null data, keeping only its number.
                    luminanceClassificationData = new LuminanceClassificationData(LuminanceClassificationMethod.Input, null, inputLuminanceClassificationParameter.Number);
                    ruleBaseDataList.Add(luminanceClassificationData);
                }
                else if(ruleBaseParameter is GrayscaleLuminanceClassificationParameter grayscaleLuminanceClassificationParameter) {
                    // The data holds a copied range, so later edits to the parameter do not reach
                    // this data list.
                    luminanceClassificationData = new LuminanceClassificationData(LuminanceClassificationMethod.Grayscale, new GrayscaleLuminanceClassification(grayscaleLuminanceClassificationParameter.GrayScaleHistogramRangeParameter.ToHistogramRange(), grayscaleLuminanceClassificationParameter.ClassName), grayscaleLuminanceClassificationParameter.Number);
                    ruleBaseDataList.Add(luminanceClassificationData);
                }
                else if(ruleBaseParameter is RGBLuminanceClassificationParameter rgbLuminanceClassificationParameter) {
                    // The three ranges are passed in red, green, blue order to match the
                    // RGBLuminanceClassification constructor.
                    luminanceClassificationData = new LuminanceClassificationData(LuminanceClassificationMethod.RGB, new RGBLuminanceClassification(rgbLuminanceClassificationParameter.RedHistogramRangeParameter.ToHistogramRange(), rgbLuminanceClassificationParameter.GreenHistogramRangeParameter.ToHistogramRange(), rgbLuminanceClassificationParameter.BlueHistogramRangeParameter.ToHistogramRange(), rgbLuminanceClassificationParameter.ClassName), rgbLuminanceClassificationParameter.Number);
                    ruleBaseDataList.Add(luminanceClassificationData);
                }
                else if(ruleBaseParameter is HSVLuminanceClassificationParameter hsvLuminanceClassificationParameter) {
                    // The three ranges are passed in hue, saturation, value order.
                    luminanceClassificationData = new LuminanceClassificationData(LuminanceClassificationMethod.HSV, new HSVLuminanceClassification(hsvLuminanceClassificationParameter.HueHistogramRangeParameter.ToHistogramRange(), hsvLuminanceClassificationParameter.SaturationHistogramRangeParameter.ToHistogramRange(), hsvLuminanceClassificationParameter.ValueHistogramRangeParameter.ToHistogramRange(), hsvLuminanceClassificationParameter.ClassName), hsvLuminanceClassificationParameter.Number);
                    ruleBaseDataList.Add(luminanceClassificationData);
                }
            }
            return ruleBaseDataList;
        }

        public static LuminanceClassificationParameterList DataToParameter(LuminanceClassificationDataList luminanceClassificationDataList) {
            // A null list throws ArgumentNullException; an empty one gives an empty parameter list
            // with the same unknown class name.
            if(luminanceClassificationDataList == null) {
                throw new ArgumentNullException(nameof(luminanceClassificationDataList));
            }
            var luminanceClassificationParameters = new List<LuminanceClassificationParameter>();
            foreach(var ruleBaseData in luminanceClassificationDataList.RuleBaseDatas) {
                // Entries that are not LuminanceClassificationData are skipped.
                if(ruleBaseData is LuminanceClassificationData luminanceClassificationData) {
                    var luminanceClassification = luminanceClassificationData.LuminanceClassification;
                    // A null classification stands for the Input step, matching how
                    // CreateRuleBaseDataList writes it. It is created with no arguments, so the
                    // entry's Number is not passed to it.
                    if(luminanceClassification is null) {
                        luminanceClassificationParameters.Add(new InputLuminanceClassificationParameter());
                        continue;
                    }
                    // Each subclass constructor copies the ranges and class name; a classification
                    // of any other type adds nothing.
                    if(luminanceClassification is GrayscaleLuminanceClassification grayscaleLuminanceClassification) {
                        luminanceClassificationParameters.Add(new GrayscaleLuminanceClassificationParameter(luminanceClassificationData.Number, grayscaleLuminanceClassification));
                    }
                    else if(luminanceClassification is RGBLuminanceClassification rgbLuminanceClassification) {
                        luminanceClassificationParameters.Add(new RGBLuminanceClassificationParameter(luminanceClassificationData.Number, rgbLuminanceClassification));
                    }
                    else if(luminanceClassification is HSVLuminanceClassification hsvLuminanceClassification) {
                        luminanceClassificationParameters.Add(new HSVLuminanceClassificationParameter(luminanceClassificationData.Number, hsvLuminanceClassification));
                    }
                }
            }
            return new LuminanceClassificationParameterList(luminanceClassificationParameters, luminanceClassificationDataList.UnknownClassName);
        }
    }
}
