/*
 * Marks a contrast-smoothing step in the image-processing chain; it holds no settings of its own
 * beyond the method tag and step number passed to the base.
 */
using System;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
    [System.Serializable]
    [System.Runtime.Serialization.DataContractAttribute]
    public
    class ContrastSmoothingImageProcessingParameter
        : ImageProcessingParameter
    {
        public
        ContrastSmoothingImageProcessingParameter( int number )
            : base(
                ImageProcessingMethod.ContrastSmoothing,
                number )
        {
        }
    }
}
