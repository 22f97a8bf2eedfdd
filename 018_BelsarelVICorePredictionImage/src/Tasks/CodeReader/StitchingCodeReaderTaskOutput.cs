using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Prediction.Image.Output;

namespace Belsarel.VI.Core.Prediction.Image.Tasks.CodeReader
{
    /// <summary>
    /// Task result of the stitching code reader: every code read.
    /// </summary>
    [Serializable]
    [DataContract]
    public class StitchingCodeReaderTaskOutput : TaskOutput
    {
        [DataMember(Name = "items")]
        private List<INamedScoredTextBoundingBox> _Items = new List<INamedScoredTextBoundingBox>();

        public IList<INamedScoredTextBoundingBox> Items => _Items;
    }
}
