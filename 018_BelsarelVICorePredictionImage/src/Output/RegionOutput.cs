/*
 * Base region output holding one ROI box. The KnownType list names the concrete box types that may
 * stand behind IBoundingBox.
 */
using Belsarel.VI.Core.Data;
using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(BoundingBox))]
    [KnownType(typeof(ScoredBoundingBox))]
    public class RegionOutput : IRegionOutput
    {
        [DataMember(Name = "roi")]
        public IBoundingBox ROI { get; set; }
    }
}
