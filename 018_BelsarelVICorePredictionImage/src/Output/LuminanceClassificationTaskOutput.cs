/*
 * Task-level output for luminance classification. It holds a list of region outputs and fixes the
 * task type in its constructor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(LuminanceClassificationRegionOutput))]
    public class LuminanceClassificationTaskOutput : TaskOutput, IClassificationTaskOutput
    {
        [DataMember(Name = "regions")]
        private IList<IClassificationRegionOutput> _Regions = new List<IClassificationRegionOutput>();

        public IList<IClassificationRegionOutput> Regions => _Regions;

        public LuminanceClassificationTaskOutput()
        {
            // The constructor pins the task type, so callers never set it for this output kind.
            TaskType = TaskType.LuminanceClassification;
        }
    }
}
