/*
 * Region result of a text-detection task: scored text bounding boxes in a serialized list that
 * starts empty, with Items returning the list itself for direct additions.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(ScoredTextBoundingBox))]
    public class TextDetectionRegionOutput : RegionOutput, ITextDetectionRegionOutput
    {
        [DataMember(Name = "items")]
        private List<IScoredTextBoundingBox> _Items = new List<IScoredTextBoundingBox>();
        public IList<IScoredTextBoundingBox> Items => _Items;
    }
}
