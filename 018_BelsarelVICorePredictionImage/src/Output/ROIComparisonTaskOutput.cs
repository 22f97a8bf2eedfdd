/*
 * Task output for ROI comparison. It holds a list of comparison region outputs plus a width and
 * height, and the constructor fixes the task type.
 */
using Belsarel.VI.Core.Diagnosis;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(ROIComparisonRegionOutput))]
    public class ROIComparisonTaskOutput : TaskOutput, IROIComparisonTaskOutput
    {
        [DataMember(Name = "regions")]
        private IList<IROIComparisonRegionOutput> _Regions = new List<IROIComparisonRegionOutput>();

        public IList<IROIComparisonRegionOutput> Regions => _Regions;

        /// <summary>
        /// Width and Height have no DataMember attribute, so the data contract serializer leaves
        /// them out.
        /// </summary>
        public int Width { get; set; }

        public int Height { get; set; }

        public ROIComparisonTaskOutput()
        {
            TaskType = TaskType.ROIComparison;
        }
    }
}
