/*
 * Text-detection inspection condition result holding the matched scored text boxes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [DataContract]
    [KnownType(typeof(ScoredTextBoundingBox))]
    public class TextDetectionInspectionItemConditionOutput : TaskInspectionItemConditionOutput
    {
        [DataMember(Name = "matches")]
        private List<IScoredTextBoundingBox> _Matches;

        /// <summary>
        /// Zero when Matches is null or empty; otherwise the number of matches.
        /// </summary>
        public int Count => Matches?.Any() == true ? Matches.Count : 0;

        public IReadOnlyCollection<IScoredTextBoundingBox> Matches { 
            get => _Matches;
            set => _Matches = value?.ToList();
        }
    }
}
