using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    /// <summary>
    /// Text-recognition condition result listing the texts that matched the condition.
    /// </summary>
    [DataContract]
    [KnownType(typeof(ScoredTextBoundingBox))]
    public class TextRecognitionInspectionItemConditionOutput : TaskInspectionItemConditionOutput
    {
        [DataMember(Name = "matches")]
        private List<IScoredTextBoundingBox> _Matches;

        /// <summary>
        /// Zero when Matches is null.
        /// </summary>
        public int Count => _Matches?.Count ?? 0;

        public IReadOnlyCollection<IScoredTextBoundingBox> Matches
        {
            get => _Matches;
            set => _Matches = value?.ToList();
        }
    }
}
