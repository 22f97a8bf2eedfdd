/*
 * Top-level result of one prediction run. It holds the input image's width and height, start and
 * end times, and a list of per-task outputs, each mapped to a data-contract name. The KnownType
 * list lets the serializer resolve which concrete task output sits behind each ITaskOutput entry,
 * so a task output type missing from that list does not round-trip. Two static loaders rebuild an
 * instance from a file path or from a JSON string through extension methods of the serialization
 * namespace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using Belsarel.VI.Core.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(TaskOutput))]
    [KnownType(typeof(SegmentationTaskOutput))]
    [KnownType(typeof(ClassificationTaskOutput))]
    [KnownType(typeof(TextDetectionTaskOutput))]
    [KnownType(typeof(ShapeExtractionTaskOutput))]
    [KnownType(typeof(ScriptTaskOutput))]
    [KnownType(typeof(AlignmentTaskOutput))]
    [KnownType(typeof(BarcodeReaderTaskOutput))]
    [KnownType(typeof(LuminanceClassificationTaskOutput))]
    [KnownType(typeof(ROIComparisonTaskOutput))]
    public class PredictOutput : IPredictOutput
    {
        /// <summary>
        /// This must match the data member name on _TaskOutputs; keep the two in step.
        /// </summary>
        public const string TaskOutputsAttr = "taskOutputs";

        [DataMember(Name = "taskOutputs")]
        private List<ITaskOutput> _TaskOutputs;

        [DataMember(Name ="inputHeight")]
        public int InputHeight { get; set; }

        [DataMember(Name = "inputWidth")]
        public int InputWidth { get; set; }

        public IReadOnlyList<ITaskOutput> TaskOutputs
        {
            get => _TaskOutputs;
            // The setter copies the incoming sequence into a new List, and null clears the field.
            set => _TaskOutputs = value?.ToList();
        }

        [DataMember(Name = "startTime")]
        public DateTime StartTime { get; set; }

        [DataMember(Name = "endTime")]
        public DateTime EndTime { get; set; }

        public static IPredictOutput LoadFromFile(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                // Empty strings are rejected the same way as null, and no parameter name is given.
                throw new ArgumentNullException();
            }

            // If the deserialized object is not a PredictOutput, the as-cast yields null instead
            // of throwing.
            return filePath.Deserialize<PredictOutput>() as PredictOutput;
        }

        public static IPredictOutput LoadFromJson(string json)
        {
            if(string.IsNullOrEmpty(json))
            {
                throw new ArgumentNullException();
            }

            return json.FromJsonString<PredictOutput>() as PredictOutput;
        }
    }
}
