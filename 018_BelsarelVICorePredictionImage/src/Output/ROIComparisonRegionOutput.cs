/*
 * Region output for an ROI comparison. It adds one comparison bounding box to the inherited ROI.
 */
using Belsarel.VI.Core.Data;
using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [Serializable]
    [DataContract]
    public class ROIComparisonRegionOutput : RegionOutput, IROIComparisonRegionOutput
    {
        [DataMember(Name ="comparisonBoundingBox")]
        public ComparisonBoundingBox ComparisonBoundingBox { get; set; }
    }
}
