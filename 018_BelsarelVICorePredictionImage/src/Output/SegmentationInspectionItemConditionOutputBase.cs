/*
 * Base class for segmentation condition outputs, holding three blob lists and a total result. All
 * three lists are exposed read-only and copied into new lists on assignment. Count, TotalArea and
 * TotalCount are computed from them on each read.
 */
using Belsarel.VI.Core.Data;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [DataContract]
    [KnownType(typeof(Data.Blob))]
    public abstract class SegmentationInspectionItemConditionOutputBase : TaskInspectionItemConditionOutput
    {
        [DataMember(Name = "blobs")]
        private List<IBlob> _Blobs;

        [DataMember(Name = "allBlobs")]
        private List<IBlob> _AllBlobs;

        /// <summary>
        /// This list starts empty, while the other two are null until set.
        /// </summary>
        [DataMember(Name = "totalConditionBlobs")]
        private List<IBlob> _TotalConditionBlobs = new List<IBlob>();

        [DataMember(Name = "totalResult")]
        private bool _TotalResult;

        /// <summary>
        /// Count reads Blobs, while TotalArea and TotalCount read TotalConditionBlobs. For example,
        /// condition blobs with areas 10 and 25 give TotalArea 35 and TotalCount 2.
        /// </summary>
        public int Count => Blobs?.Count ?? 0;

        public int TotalArea => TotalConditionBlobs?.Sum(t => t.Area) ?? 0;

        public int TotalCount => TotalConditionBlobs?.Count ?? 0;

        public IReadOnlyCollection<IBlob> Blobs
        {
            get => _Blobs;
            set => _Blobs = value?.ToList();
        }

        public IReadOnlyCollection<IBlob> TotalConditionBlobs
        {
            get => _TotalConditionBlobs;
            set => _TotalConditionBlobs = value?.ToList();
        }

        public IReadOnlyCollection<IBlob> AllBlobs
        {
            get => _AllBlobs;
            set => _AllBlobs = value?.ToList();
        }

        public bool TotalResult
        {
            get => _TotalResult;
            set => _TotalResult = value;
        }
    }
}
