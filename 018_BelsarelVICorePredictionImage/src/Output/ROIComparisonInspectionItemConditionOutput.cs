/*
 * Inspection condition result for ROI comparison, carrying the comparison bounding boxes the
 * condition produced.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Diagnosis;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [DataContract]
    public class ROIComparisonInspectionItemConditionOutput : TaskInspectionItemConditionOutput
    {
        [DataMember(Name = "comparisonBoundingBox")]
        private List<ComparisonBoundingBox> _ComparisonBoundingBox;

        /// <summary>
        /// Count is null-safe: it reports 0 when no box list has been set.
        /// </summary>
        public int Count => _ComparisonBoundingBox?.Count ?? 0;

        public IReadOnlyCollection<ComparisonBoundingBox> ComparisonBoundingBox
        {
            get => _ComparisonBoundingBox;
            // The setter copies into a new list; a null value is stored as null.
            set => _ComparisonBoundingBox = value?.ToList();
        }
    }
}
