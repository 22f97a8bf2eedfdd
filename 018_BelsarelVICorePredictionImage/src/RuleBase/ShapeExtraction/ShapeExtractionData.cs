/*
 * Pairs a shape-extraction method tag with the extraction object that runs it, as one numbered
 * rule entry of type ShapeExtract. ShapeExtractionDataList reads the tag to skip InputContour
 * entries and to decide whether contours need holes, and it calls the object's Process on the
 * contour list.
 */
using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction
{
    /// <summary>
    /// The KnownType list lets a data-contract serializer resolve the concrete class behind the
    /// IShapeExtraction member. An extraction class missing from these eighteen cannot be read back
    /// from serialized data.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(AreaShapeExtraction))]
    [KnownType(typeof(ContourLengthShapeExtraction))]
    [KnownType(typeof(HolesShapeExtraction))]
    [KnownType(typeof(RoundnessShapeExtraction))]
    [KnownType(typeof(CircularityShapeExtraction))]
    [KnownType(typeof(LinearityShapeExtraction))]
    [KnownType(typeof(ConvexHullShapeExtraction))]
    [KnownType(typeof(LineLengthShapeExtraction))]
    [KnownType(typeof(PolygonApproximationShapeExtraction))]
    [KnownType(typeof(FarthestDistanceShapeExtraction))]
    [KnownType(typeof(LineSlopeShapeExtraction))]
    [KnownType(typeof(CountShapeExtraction))]
    [KnownType(typeof(EllipseShortDiameterShapeExtraction))]
    [KnownType(typeof(EllipseLongDiameterShapeExtraction))]
    [KnownType(typeof(LineDensityShapeExtraction))]
    [KnownType(typeof(LineMaxWidthShapeExtraction))]
    [KnownType(typeof(LineMinWidthShapeExtraction))]
    [KnownType(typeof(LineVarianceWidthShapeExtraction))]
    public class ShapeExtractionData : RuleBaseData
    {
        private ShapeExtractionMethod _ShapeExtractionMethod;
        private IShapeExtraction _ShapeExtraction;


        [DataMember(Name = "shapeExtractionMethod")]
        public ShapeExtractionMethod ShapeExtractionMethod { get => _ShapeExtractionMethod; set => _ShapeExtractionMethod = value; }
        [DataMember(Name = "shapeExtraction")]
        public IShapeExtraction ShapeExtraction { get => _ShapeExtraction; set => _ShapeExtraction = value; }


        /// <summary>
        /// The number goes to the base and is compared with the start and end numbers when the list
        /// runs.
        /// </summary>
        public ShapeExtractionData(ShapeExtractionMethod shapeExtractionMethod, IShapeExtraction shapeExtraction, int number) : base(RuleBaseType.ShapeExtract, number)
        {
            _ShapeExtractionMethod = shapeExtractionMethod;

            _ShapeExtraction = shapeExtraction;
        }
    }
}
