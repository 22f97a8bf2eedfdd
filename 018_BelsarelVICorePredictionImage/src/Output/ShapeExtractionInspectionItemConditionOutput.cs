/*
 * Shape-extraction inspection condition result carrying contour outputs and the contour outputs
 * counted toward the total condition. Both are serialized from private lists exposed as read-only
 * collections whose setters copy the given sequence.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [DataContract]
    [KnownType(typeof(Blob))]
    public class ShapeExtractionInspectionItemConditionOutput : SegmentationInspectionItemConditionOutputBase
    {
        [DataMember(Name = "contourOutputs")]
        private List<ContourOutput> _ContourOutputs;

        public IReadOnlyCollection<ContourOutput> ContourOutputs { 
            get => _ContourOutputs;
            set => _ContourOutputs = value?.ToList();
        }

        [DataMember(Name = "totalConditionContourOutputs")]
        private List<ContourOutput> _TotalConditionContourOutputs = new List<ContourOutput>();
        public IReadOnlyCollection<ContourOutput> TotalConditionContourOutputs { 
            get => _TotalConditionContourOutputs;
            set => _TotalConditionContourOutputs = value?.ToList();
        }
    }
}
