using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Prediction.Image.Output;

namespace Belsarel.VI.Core.Prediction.Image.Tasks.CodeReader
{
    /// <summary>
    /// Stitching code condition result listing the codes that matched the condition.
    /// </summary>
    [DataContract]
    public class StitchingCodeReaderInspectionItemConditionOutput : TaskInspectionItemConditionOutput
    {
        [DataMember(Name = "matches")]
        private List<INamedScoredTextBoundingBox> _Matches;

        /// <summary>
        /// Zero when Matches is null.
        /// </summary>
        public int Count => _Matches?.Count ?? 0;

        public IReadOnlyCollection<INamedScoredTextBoundingBox> Matches
        {
            get => _Matches;
            set => _Matches = value?.ToList();
        }
    }
}
