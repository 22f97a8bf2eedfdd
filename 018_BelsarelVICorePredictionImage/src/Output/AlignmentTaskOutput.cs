using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    /// <summary>
    /// Task result for alignment. Each region is one area located by alignment.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(RegionOutput))]
    public class AlignmentTaskOutput : TaskOutput, IAlignmentTaskOutput
    {
        [DataMember(Name = "regions")]
        private List<IRegionOutput> _Regions = new List<IRegionOutput>();

        public IList<IRegionOutput> Regions => _Regions;

        public AlignmentTaskOutput()
        {
            TaskType = TaskType.Alignment;
        }
    }
}
