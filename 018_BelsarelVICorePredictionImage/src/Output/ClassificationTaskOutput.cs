/*
 * Top-level classification result: a serializable list of per-region outputs. The task kind is
 * fixed to Classification at construction.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    /// <summary>
    /// Task result for classification. It has one entry per classified region.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(ClassificationRegionOutput))]
    public class ClassificationTaskOutput : TaskOutput, IClassificationTaskOutput
    {
        /// <summary>
        /// Data-contract deserialization skips initializers, so after loading this list is non-null
        /// only if the data holds "regions".
        /// </summary>
        [DataMember(Name = "regions")]
        private List<IClassificationRegionOutput> _Regions = new List<IClassificationRegionOutput>();

        public IList<IClassificationRegionOutput> Regions => _Regions;

        public ClassificationTaskOutput()
        {
            // A newly constructed instance always reports the Classification kind.
            TaskType = TaskType.Classification;
        }
    }
}
