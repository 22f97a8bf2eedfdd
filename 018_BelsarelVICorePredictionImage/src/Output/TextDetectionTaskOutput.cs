/*
 * Text-detection task result holding one output per region, each with its scored text boxes; the
 * constructor fixes TaskType to TextDetection, and Regions returns the serialized list itself so
 * callers can add to it directly.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(TextDetectionRegionOutput))]
    public class TextDetectionTaskOutput : TaskOutput, ITextDetectionTaskOutput
    {
        [DataMember(Name = "regions")]
        private List<ITextDetectionRegionOutput> _Regions = new List<ITextDetectionRegionOutput>();
        public IList<ITextDetectionRegionOutput> Regions => _Regions;

        public TextDetectionTaskOutput()
        {
            this.TaskType = TaskType.TextDetection;
        }
    }
}
