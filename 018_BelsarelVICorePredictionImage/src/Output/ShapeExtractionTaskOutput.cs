/*
 * Shape-extraction task result: a serialized list of region outputs plus the image width and
 * height, with the task type fixed to ShapeExtraction in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(ShapeExtractionRegionOutput))]
    public class ShapeExtractionTaskOutput : TaskOutput, IShapeExtractionTaskOutput
    {
        [DataMember(Name = "regions")]
        private List<IShapeExtractionRegionOutput> _Regions = new List<IShapeExtractionRegionOutput>();
        public IList<IShapeExtractionRegionOutput> Regions => _Regions;

        [DataMember(Name = "width")]
        public int Width { get; set; }

        [DataMember(Name = "height")]
        public int Height { get; set; }

        public ShapeExtractionTaskOutput()
        {
            TaskType = TaskType.ShapeExtraction;
        }
    }

    
}
