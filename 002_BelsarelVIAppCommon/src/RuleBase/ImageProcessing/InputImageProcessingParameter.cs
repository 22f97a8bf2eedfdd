using System;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;

namespace Belsarel.VI.App.Common.RuleBase.ImageProcessing
{
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class InputImageProcessingParameter : ImageProcessingParameter
    {
        /// <summary>
        /// Always builds with method Input, so the input image goes through unprocessed.
        /// </summary>
        public InputImageProcessingParameter() : base(ImageProcessingMethod.Input, 0)
        {
        }
    }
}
