/*
 * Serializable region result that holds per-class segmentation outputs, in a list created empty
 * and exposed by reference for callers to fill.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    /// <summary>
    /// Per-class score maps of one region.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(SegmentationClassOutput))]
    public class SegmentationRegionOutput : RegionOutput, ISegmentationRegionOutput
    {
        /// <summary>
        /// KnownType lets the data-contract serializer handle SegmentationClassOutput items behind
        /// the interface-typed list.
        /// </summary>
        [DataMember(Name = "classes")]
        private List<ISegmentationClassOutput> _Classes = new List<ISegmentationClassOutput>();

        public IList<ISegmentationClassOutput> Classes => _Classes;
    }
}
