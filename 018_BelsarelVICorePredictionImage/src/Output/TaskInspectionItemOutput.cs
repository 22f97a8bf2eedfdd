/*
 * Result of one inspection item: its id, a string result and the condition outputs behind it. The
 * KnownType list lets the data contract serializer resolve each concrete condition-output type
 * stored in the interface-typed list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Prediction.Image.Inspection;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [DataContract]
    [KnownType(typeof(SegmentationInspectionItemConditionOutput))]
    [KnownType(typeof(ClassificationInspectionItemConditionOutput))]
    [KnownType(typeof(ShapeExtractionInspectionItemConditionOutput))]
    [KnownType(typeof(ScriptInspectionItemConditionOutput))]
    [KnownType(typeof(TextDetectionInspectionItemConditionOutput))]
    [KnownType(typeof(AlignmentInspectionItemConditionOutput))]
    [KnownType(typeof(BarcodeReaderInspectionItemConditionOutput))]
    [KnownType(typeof(ROIComparisonInspectionItemConditionOutput))]
    public class TaskInspectionItemOutput : ITaskInspectionItemOutput
    {
        [DataMember(Name = "id")]
        public int Id { get; set; }

        [DataMember(Name = "result")]
        public string Result { get; set; }

        [DataMember(Name = "conditionOutputs")]
        private List<ITaskInspectionItemConditionOutput> _ConditionOutputs;
        public IReadOnlyList<ITaskInspectionItemConditionOutput> ConditionOutputs { 
            get => _ConditionOutputs;
            // The setter copies into a new list; assigning null leaves the item with no condition
            // outputs, and the getter then returns null.
            set => _ConditionOutputs = value?.ToList();
        }
    }
}
