namespace Belsarel.VI.App.Common.RuleBase.ImageTransformation;

using System;
using System.Runtime.Serialization;

[Serializable]
[DataContract]
public class InputImageTransformationParameter : ImageTransformationParameter {
    /// <summary>
    /// Input stage marks the untransformed image, so its method is Input.
    /// </summary>
    public InputImageTransformationParameter() : base(
        Core.Prediction.Image.RuleBase.ImageTransformation.ImageTransformationMethod.Input, 0) {
    }
}
