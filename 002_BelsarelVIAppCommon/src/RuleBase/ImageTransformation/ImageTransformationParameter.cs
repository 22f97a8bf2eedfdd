/*
 * Abstract base for image-transformation rule parameters. It fixes the rule type to
 * ImageTransformation and records which transformation method a subclass stands for, serialized as
 * imageTransformationMethod.
 */
using System.Runtime.Serialization;

using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageTransformation;

namespace Belsarel.VI.App.Common.RuleBase.ImageTransformation {

    [DataContract]
    [Serializable]
    public abstract class ImageTransformationParameter : RuleBaseParameter {

        private ImageTransformationMethod _ImageTransformationMethod;

        [DataMember(Name = "imageTransformationMethod")]
        public ImageTransformationMethod ImageTransformationMethod {
            get => this._ImageTransformationMethod;
            // The setter is private, so after construction only the serializer can change the
            // method, restoring it from stored data.
            private set => this._ImageTransformationMethod = value;
        }

        protected ImageTransformationParameter(ImageTransformationMethod imageTransformationMethod, int number) : base(RuleBaseType.ImageTransformation, number) {
            this._ImageTransformationMethod = imageTransformationMethod;
        }
    }
}
