/*
 * Abstract base for image-processing step settings. It fixes the rule-base type to
 * ImageProcessing, records which ImageProcessingMethod a subclass represents, and passes the step
 * number on to RuleBaseParameter.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public abstract
    class ImageProcessingParameter
        : RuleBaseParameter
    {
        protected
        ImageProcessingParameter( ImageProcessingMethod imageProcessingMethod, int number )
            : base(
                RuleBaseType.ImageProcessing,
                number )
        {
            _ImageProcessingMethod = imageProcessingMethod;
        }


        #region メンバ変数

        private
        ImageProcessingMethod          _ImageProcessingMethod;

        #endregion

        #region プロパティ


        /// <summary>
        /// The setter is private, so callers cannot change the method tag chosen by a subclass
        /// constructor, while data-contract serialization can still restore it.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Name = "imageProcessingMethod")]
        public
        ImageProcessingMethod  ImageProcessingMethod
        {
            get => _ImageProcessingMethod;
            private set => _ImageProcessingMethod = value;
        }

        #endregion
    }
}
