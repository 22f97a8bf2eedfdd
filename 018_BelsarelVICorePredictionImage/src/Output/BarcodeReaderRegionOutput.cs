using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    /// <summary>
    /// Barcodes decoded in one region, with their texts and boxes.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(TextBoundingBox))]
    public class BarcodeReaderRegionOutput : RegionOutput, IBarcodeReaderRegionOutput
    {
        [DataMember(Name = "items")]
        private List<ITextBoundingBox> _Items = new List<ITextBoundingBox>();

        public IList<ITextBoundingBox> Items => _Items;
    }
}
