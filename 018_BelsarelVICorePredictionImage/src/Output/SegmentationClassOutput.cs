/*
 * Segmentation class output that adds a score map. KnownType lets the serializer map IScoreMap to
 * ScoreMap.
 */
using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(ScoreMap))]
    public class SegmentationClassOutput : ClassOutput, ISegmentationClassOutput
    {
        public const string ScoreMapAttr = "scoreMap";

        [DataMember(Name = "scoreMap")]
        public IScoreMap ScoreMap { get; set; }
    }
}
