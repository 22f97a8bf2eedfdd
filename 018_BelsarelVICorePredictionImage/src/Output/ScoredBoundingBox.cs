/*
 * Bounding box that also carries a numeric score, serialized as score.
 */
using Belsarel.VI.Core.Data;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [DataContract]
    public class ScoredBoundingBox : BoundingBox, IScoredBoundingBox
    {
        [DataMember(Name = "score")]
        public double Score { get; set; }
    }
}
