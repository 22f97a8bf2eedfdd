using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    /// <summary>
    /// Class result of a classification: the score of the whole region.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(ScoreMap))]
    public class ClassificationClassOutput : ClassOutput, IClassificationClassOutput
    {
        [DataMember(Name = "score")]
        public double Score { get; set; }

        [DataMember(Name = "scoreMap")]
        public IScoreMap ScoreMap { get; set; }
    }
}
