/*
 * Serializable region result that holds the per-class classification outputs. The list is created
 * empty and exposed by reference, so callers fill it directly.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    /// <summary>
    /// Class scores found in one region.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(ClassificationClassOutput))]
    public class ClassificationRegionOutput : RegionOutput, IClassificationRegionOutput
    {
        /// <summary>
        /// KnownType lets the data-contract serializer write and read ClassificationClassOutput
        /// items behind this interface-typed list.
        /// </summary>
        [DataMember(Name = "classes")]
        private List<IClassificationClassOutput> _Classes = new List<IClassificationClassOutput>();

        public IList<IClassificationClassOutput> Classes => _Classes;
    }
}
