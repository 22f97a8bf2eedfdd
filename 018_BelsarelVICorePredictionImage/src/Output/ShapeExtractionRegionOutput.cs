/*
 * Region result of a shape-extraction task: the blobs found and their contour outputs, serialized
 * with Blob registered as a known concrete type so the IBlob list can round-trip.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(Blob))]
    public class ShapeExtractionRegionOutput : RegionOutput, IShapeExtractionRegionOutput
    {
        [DataMember(Name = "blobs")]
        public List<IBlob> Blobs { get; set; }
        
        [DataMember(Name = "contourOutput")]
        public List<ContourOutput> ContourOutputs { get; set; }

        public ShapeExtractionRegionOutput()
        {
        }
    }
}
