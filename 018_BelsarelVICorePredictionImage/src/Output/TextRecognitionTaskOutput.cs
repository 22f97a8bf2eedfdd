using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    /// <summary>
    /// Task result for text recognition: the texts read in each region.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(TextDetectionRegionOutput))]
    public class TextRecognitionTaskOutput : TaskOutput
    {
        [DataMember(Name = "regions")]
        private List<ITextDetectionRegionOutput> _Regions = new List<ITextDetectionRegionOutput>();

        public IList<ITextDetectionRegionOutput> Regions => _Regions;
    }
}
