/*
 * Scored bounding box that also carries a text value and a second text value serialized as
 * originalText.
 */
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [DataContract]
    public class ScoredTextBoundingBox : ScoredBoundingBox, IScoredTextBoundingBox
    {
        [DataMember(Name = "text")]
        public string Text { get; set; }

        [DataMember(Name = "originalText")]
        public string OriginalText { get; set; }
    }
}
