using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    /// <summary>
    /// Barcode condition result listing the codes that matched the condition.
    /// </summary>
    [DataContract]
    [KnownType(typeof(TextBoundingBox))]
    public class BarcodeReaderInspectionItemConditionOutput : TaskInspectionItemConditionOutput
    {
        [DataMember(Name = "matches")]
        private List<ITextBoundingBox> _Matches;

        /// <summary>
        /// Zero when Matches is null.
        /// </summary>
        public int Count => _Matches?.Count ?? 0;

        public IReadOnlyCollection<ITextBoundingBox> Matches
        {
            get => _Matches;
            set => _Matches = value?.ToList();
        }
    }
}
