/*
 * Converts in both directions between a serializable list of shape-extraction rule parameters and
 * the ShapeExtractionDataList that holds those rules as data entries. CreateRuleBaseDataList walks
 * RuleBaseParameters in order and requires the first entry to be the input-contour parameter,
 * which supplies the list's threshold and inverse setting. It then maps each parameter type to a
 * ShapeExtractionMethod and a matching extraction object. DataToParameter walks the data entries
 * the other way. It treats an entry with no extraction object as the input contour and rebuilds
 * that entry from the list-level settings. The two methods keep parallel type chains, so a new
 * rule type needs a KnownType attribute here and a branch in each method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ShapeExtraction;

namespace Belsarel.VI.App.Common.RuleBase.ShapeExtraction
{
    /// <summary>
    /// Data contract serialization only resolves derived instances stored through the base-typed
    /// parameter list when their types are declared, so each concrete parameter class handled by
    /// the conversion methods is listed here. A parameter class that both chains handle but that is
    /// missing from this list cannot be read back from serialized data.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(InputContourShapeExtractionParameter))]
    [KnownType(typeof(AreaShapeExtractionParameter))]
    [KnownType(typeof(ContourLengthShapeExtractionParameter))]
    [KnownType(typeof(HolesShapeExtractionParameter))]
    [KnownType(typeof(RoundnessShapeExtractionParameter))]
    [KnownType(typeof(CircularityShapeExtractionParameter))]
    [KnownType(typeof(LinearityShapeExtractionParameter))]
    [KnownType(typeof(ConvexHullShapeExtractionParameter))]
    [KnownType(typeof(LineLengthShapeExtractionParameter))]
    [KnownType(typeof(PolygonApproximationShapeExtractionParameter))]
    [KnownType(typeof(FarthestDistanceShapeExtractionParameter))]
    [KnownType(typeof(LineSlopeShapeExtractionParameter))]
    [KnownType(typeof(CountShapeExtractionParameter))]
    [KnownType(typeof(EllipseShortDiameterShapeExtractionParameter))]
    [KnownType(typeof(EllipseLongDiameterShapeExtractionParameter))]
    [KnownType(typeof(LineDensityShapeExtractionParameter))]
    [KnownType(typeof(LineMaxWidthShapeExtractionParameter))]
    [KnownType(typeof(LineMinWidthShapeExtractionParameter))]
    [KnownType(typeof(LineVarianceWidthShapeExtractionParameter))]
    public class ShapeExtractionParameterList : RuleBaseParameterList
    {
        #region Member Variables
        #endregion

        #region Properties
        /// <summary>
        /// 入力輪郭の種別を取得・設定します。
        /// </summary>
        [DataMember(Name = "inputContourType")]
        public InputContourType InputContourType
        {
            // Serialized under the data member name inputContourType, so the property can be
            // renamed without touching stored data, but changing the Name string cannot.
            // CreateRuleBaseDataList copies this value into the data list, and DataToParameter
            // takes it back from that list.
            get;
            set;
        }
        #endregion

        #region Constructor, Destructor
        /// <summary>
        /// インスタンスを生成します。
        /// </summary>
        /// <param name="shapeExtractionParameters">形状特徴抽出ルール基本パラメータのリスト</param>
        /// <param name="inputContourType">入力輪郭の種別</param>
        public ShapeExtractionParameterList(
            IReadOnlyList<ShapeExtractionParameter> shapeExtractionParameters,
            InputContourType inputContourType)
            : base(RuleBaseType.ShapeExtract, shapeExtractionParameters)
        {
            // The rule type is fixed to ShapeExtract for this class, and the parameter list goes
            // to the base class. CreateRuleBaseDataList reads that list back through
            // RuleBaseParameters, so only the contour type is stored here.
            this.InputContourType = inputContourType;
        }
        #endregion

        #region Methods


        /// <summary>
        /// 画像データリストからクラスの配列を生成します。
        /// </summary>
        /// <param name="taskData">画像データリスト</param>
        /// <returns>クラスの配列</returns>
        public override IRuleBaseDataList CreateRuleBaseDataList(TaskData taskData)
        {
            // ToList followed by FirstOrDefault yields the first parameter, or null when the list
            // is empty. This first entry is the one whose threshold and inverse flag configure the
            // whole data list.
            var imageProcessingBaseParameter = RuleBaseParameters
                .ToList()
                .FirstOrDefault();
            // An empty parameter list ends up here, because FirstOrDefault returned null.
            if (imageProcessingBaseParameter == null)
            {
                // The empty case is reported as NullReferenceException, not as an argument
                // exception, so a caller that catches a specific type has to catch this one.
                throw new NullReferenceException();
            }
            var contourParameter = imageProcessingBaseParameter as InputContourShapeExtractionParameter;
            // A first entry of any other rule type fails this check, even when an input-contour
            // parameter appears later. For example, [Area, InputContour] throws here.
            if (contourParameter == null)
            {
                // InvalidCastException signals that the list has the wrong first entry, not a
                // failed cast elsewhere in the loop. The loop below uses as casts, which never
                // throw.
                throw new InvalidCastException();
            }
            // The data list takes its contour type from this object's InputContourType, not from
            // the contour parameter, while threshold and inverse come from the first parameter.
            // For example, threshold 128 and inverse false on the first entry give a list built
            // with (InputContourType, 128, false).
            var shapeExtractionDataList = new ShapeExtractionDataList(
                this.InputContourType,
                contourParameter.Threshold,
                contourParameter.Inverse);
            // The loop starts again from the first parameter, so the input-contour parameter
            // already read above is also added as an entry. This keeps entry order equal to
            // parameter order.
            foreach (var shapeExtractionParamete in RuleBaseParameters)
            {
                // Each branch that adds an entry assigns this first. A parameter that matches no
                // branch leaves it unassigned and contributes no entry.
                ShapeExtractionData shapeExtractionData;
                // Each as cast gives null unless the parameter has that type. The if chain below
                // tests the casts in this order, and only the first non-null one produces an
                // entry.
                var inputContourShapeExtractionParameter = shapeExtractionParamete as InputContourShapeExtractionParameter;
                var areaShapeExtractionParameter = shapeExtractionParamete as AreaShapeExtractionParameter;
                var contourLengthShapeExtractionParameter = shapeExtractionParamete as ContourLengthShapeExtractionParameter;
                var holesShapeExtractionParameter = shapeExtractionParamete as HolesShapeExtractionParameter;
                var roundnessShapeExtractionParameter = shapeExtractionParamete as RoundnessShapeExtractionParameter;
                var circularityShapeExtractionParameter = shapeExtractionParamete as CircularityShapeExtractionParameter;
                var linearityShapeExtractionParameter = shapeExtractionParamete as LinearityShapeExtractionParameter;
                var convexHullShapeExtractionParameter = shapeExtractionParamete as ConvexHullShapeExtractionParameter;
                var lineLengthShapeExtractionParameter = shapeExtractionParamete as LineLengthShapeExtractionParameter;
                var polygonApproximationShapeExtractionParameter = shapeExtractionParamete as PolygonApproximationShapeExtractionParameter;
                var farthestDistanceShapeExtractionParameter = shapeExtractionParamete as FarthestDistanceShapeExtractionParameter;
                var lineSlopeShapeExtractionParameter = shapeExtractionParamete as LineSlopeShapeExtractionParameter;
                var countShapeExtractionParameter = shapeExtractionParamete as CountShapeExtractionParameter;
                var ellipseShortDiameterShapeExtractionParameter = shapeExtractionParamete as EllipseShortDiameterShapeExtractionParameter;
                var ellipseLongDiameterShapeExtractionParameter = shapeExtractionParamete as EllipseLongDiameterShapeExtractionParameter;
                var lineDensityShapeExtractionParameter = shapeExtractionParamete as LineDensityShapeExtractionParameter;
                var lineMaxWidthShapeExtractionParameter = shapeExtractionParamete as LineMaxWidthShapeExtractionParameter;
                var lineMinWidthShapeExtractionParameter = shapeExtractionParamete as LineMinWidthShapeExtractionParameter;
                var lineVarianceWidthShapeExtractionParameter = shapeExtractionParamete as LineVarianceWidthShapeExtractionParameter;
                // The input-contour entry carries a null extraction object and only its Number.
                // DataToParameter relies on that null to recognize the entry and rebuild the
                // contour parameter.
                if (inputContourShapeExtractionParameter != null)
                {
                    shapeExtractionData = new ShapeExtractionData(
                        ShapeExtractionMethod.InputContour,
                        null,
                        inputContourShapeExtractionParameter.Number);

                    // Entries are appended as they are built, so the data list's entry order is
                    // the parameter order.
                    shapeExtractionDataList.Add(shapeExtractionData);
                }
                else if (areaShapeExtractionParameter != null)
                {
                    // For example, MinArea 10, MaxArea 200, IsOutRange false and IsExcludeHole
                    // true yield an Area entry. Its AreaShapeExtraction receives (10, 200, false,
                    // true) in that positional order, and the entry number is the parameter's
                    // Number.
                    shapeExtractionData = new ShapeExtractionData(
                        ShapeExtractionMethod.Area,
                        new AreaShapeExtraction(
                                areaShapeExtractionParameter.MinArea,
                                areaShapeExtractionParameter.MaxArea,
                                areaShapeExtractionParameter.IsOutRange,
                                areaShapeExtractionParameter.IsExcludeHole),
                        areaShapeExtractionParameter.Number);

                    shapeExtractionDataList.Add(shapeExtractionData);
                }
                else if (contourLengthShapeExtractionParameter != null)
                {
                    // This branch and most of the later ones pass minimum, maximum and the
                    // out-of-range flag in that order. The arguments are positional, so swapping
                    // two arguments of the same type would still compile but would invert the
                    // range.
                    shapeExtractionData = new ShapeExtractionData(
                        ShapeExtractionMethod.ContourLength,
                        new ContourLengthShapeExtraction(
                                contourLengthShapeExtractionParameter.MinLength,
                                contourLengthShapeExtractionParameter.MaxLength,
                                contourLengthShapeExtractionParameter.IsOutRange),
                        contourLengthShapeExtractionParameter.Number);

                    shapeExtractionDataList.Add(shapeExtractionData);
                }
                else if (holesShapeExtractionParameter != null)
                {
                    // The hole rule uses a count range rather than a length range, with the same
                    // minimum, maximum and flag order.
                    shapeExtractionData = new ShapeExtractionData(
                        ShapeExtractionMethod.Holes,
                        new HolesShapeExtraction(
                                holesShapeExtractionParameter.MinCount,
                                holesShapeExtractionParameter.MaxCount,
                                holesShapeExtractionParameter.IsOutRange),
                        holesShapeExtractionParameter.Number);

                    shapeExtractionDataList.Add(shapeExtractionData);
                }
                else if (roundnessShapeExtractionParameter != null)
                {
                    // Roundness adds the parameter's center type as a fourth argument, after the
                    // range and the flag.
                    shapeExtractionData = new ShapeExtractionData(
                        ShapeExtractionMethod.Roundness,
                        new RoundnessShapeExtraction(
                                roundnessShapeExtractionParameter.MinRate,
                                roundnessShapeExtractionParameter.MaxRate,
                                roundnessShapeExtractionParameter.IsOutRange,
                                roundnessShapeExtractionParameter.RoundnessCenterType),
                        roundnessShapeExtractionParameter.Number);

                    shapeExtractionDataList.Add(shapeExtractionData);
                }
                else if (circularityShapeExtractionParameter != null)
                {
                    // Circularity uses a rate range, built the same way as roundness but without a
                    // center type.
                    shapeExtractionData = new ShapeExtractionData(
                        ShapeExtractionMethod.Circularity,
                        new CircularityShapeExtraction(
                                circularityShapeExtractionParameter.MinRate,
                                circularityShapeExtractionParameter.MaxRate,
                                circularityShapeExtractionParameter.IsOutRange),
                        circularityShapeExtractionParameter.Number);

                    shapeExtractionDataList.Add(shapeExtractionData);
                }
                else if (linearityShapeExtractionParameter != null)
                {
                    // Linearity's constructor takes the allowable distance and the out-of-range
                    // flag before the minimum and maximum rates. This differs from the range-first
                    // order of the other branches.
                    shapeExtractionData = new ShapeExtractionData(
                        ShapeExtractionMethod.Linearity,
                        new LinearityShapeExtraction(
                                linearityShapeExtractionParameter.AllowableDistance,
                                linearityShapeExtractionParameter.IsOutRange,
                                linearityShapeExtractionParameter.MinRate,
                                linearityShapeExtractionParameter.MaxRate),
                        linearityShapeExtractionParameter.Number);

                    shapeExtractionDataList.Add(shapeExtractionData);
                }
                else if (convexHullShapeExtractionParameter != null)
                {
                    // The convex hull rule carries two ranges: the count range, then the flag,
                    // then the length range.
                    shapeExtractionData = new ShapeExtractionData(
                        ShapeExtractionMethod.ConvexHull,
                        new ConvexHullShapeExtraction(
                                convexHullShapeExtractionParameter.MinCount,
                                convexHullShapeExtractionParameter.MaxCount,
                                convexHullShapeExtractionParameter.IsOutRange,
                                convexHullShapeExtractionParameter.MinLength,
                                convexHullShapeExtractionParameter.MaxLength),
                        convexHullShapeExtractionParameter.Number);

                    shapeExtractionDataList.Add(shapeExtractionData);
                }
                else if (lineLengthShapeExtractionParameter != null)
                {
                    // Line length follows the plain minimum, maximum and flag pattern.
                    shapeExtractionData = new ShapeExtractionData(
                        ShapeExtractionMethod.LineLength,
                        new LineLengthShapeExtraction(
                                lineLengthShapeExtractionParameter.MinLength,
                                lineLengthShapeExtractionParameter.MaxLength,
                                lineLengthShapeExtractionParameter.IsOutRange),
                        lineLengthShapeExtractionParameter.Number);

                    shapeExtractionDataList.Add(shapeExtractionData);
                }
                else if (polygonApproximationShapeExtractionParameter != null)
                {
                    // Polygon approximation puts the line count first, then the length range, then
                    // the out-of-range flag, and last the smoothing switch.
                    shapeExtractionData = new ShapeExtractionData(
                        ShapeExtractionMethod.PolygonApproximation,
                        new PolygonApproximationShapeExtraction(
                                polygonApproximationShapeExtractionParameter.LineCount,
                                polygonApproximationShapeExtractionParameter.MinLength,
                                polygonApproximationShapeExtractionParameter.MaxLength,
                                polygonApproximationShapeExtractionParameter.IsOutRange,
                                polygonApproximationShapeExtractionParameter.IsSmoothing),
                        polygonApproximationShapeExtractionParameter.Number);

                    shapeExtractionDataList.Add(shapeExtractionData);
                }
                else if (farthestDistanceShapeExtractionParameter != null)
                {
                    // Farthest distance also uses a length range, read from MinLength and
                    // MaxLength.
                    shapeExtractionData = new ShapeExtractionData(
                        ShapeExtractionMethod.FarthestDistance,
                        new FarthestDistanceShapeExtraction(
                                farthestDistanceShapeExtractionParameter.MinLength,
                                farthestDistanceShapeExtractionParameter.MaxLength,
                                farthestDistanceShapeExtractionParameter.IsOutRange),
                        farthestDistanceShapeExtractionParameter.Number);

                    shapeExtractionDataList.Add(shapeExtractionData);
                }
                else if (lineSlopeShapeExtractionParameter != null)
                {
                    // Line slope reads its range from MinSlope and MaxSlope instead of a length
                    // pair.
                    shapeExtractionData = new ShapeExtractionData(
                        ShapeExtractionMethod.LineSlope,
                        new LineSlopeShapeExtraction(
                                lineSlopeShapeExtractionParameter.MinSlope,
                                lineSlopeShapeExtractionParameter.MaxSlope,
                                lineSlopeShapeExtractionParameter.IsOutRange),
                        lineSlopeShapeExtractionParameter.Number);

                    shapeExtractionDataList.Add(shapeExtractionData);
                }
                else if (countShapeExtractionParameter != null)
                {
                    // The count rule takes a count range and the flag, in the same positional
                    // order as the hole rule.
                    shapeExtractionData = new ShapeExtractionData(
                        ShapeExtractionMethod.Count,
                        new CountShapeExtraction(
                                countShapeExtractionParameter.MinCount,
                                countShapeExtractionParameter.MaxCount,
                                countShapeExtractionParameter.IsOutRange),
                        countShapeExtractionParameter.Number);

                    shapeExtractionDataList.Add(shapeExtractionData);
                }
                else if (ellipseShortDiameterShapeExtractionParameter != null)
                {
                    // The short-diameter and long-diameter branches have the same shape and differ
                    // only in method and class. Both read MinDiameter and MaxDiameter.
                    shapeExtractionData = new ShapeExtractionData(
                        ShapeExtractionMethod.EllipseShortDiameter,
                        new EllipseShortDiameterShapeExtraction(
                                ellipseShortDiameterShapeExtractionParameter.MinDiameter,
                                ellipseShortDiameterShapeExtractionParameter.MaxDiameter,
                                ellipseShortDiameterShapeExtractionParameter.IsOutRange),
                        ellipseShortDiameterShapeExtractionParameter.Number);

                    shapeExtractionDataList.Add(shapeExtractionData);
                }
                else if (ellipseLongDiameterShapeExtractionParameter != null)
                {
                    shapeExtractionData = new ShapeExtractionData(
                        ShapeExtractionMethod.EllipseLongDiameter,
                        new EllipseLongDiameterShapeExtraction(
                                ellipseLongDiameterShapeExtractionParameter.MinDiameter,
                                ellipseLongDiameterShapeExtractionParameter.MaxDiameter,
                                ellipseLongDiameterShapeExtractionParameter.IsOutRange),
                        ellipseLongDiameterShapeExtractionParameter.Number);

                    shapeExtractionDataList.Add(shapeExtractionData);
                }
                else if (lineDensityShapeExtractionParameter != null)
                {
                    // Line density reads its range from MinDensity and MaxDensity.
                    shapeExtractionData = new ShapeExtractionData(
                        ShapeExtractionMethod.LineDensity,
                        new LineDensityShapeExtraction(
                                lineDensityShapeExtractionParameter.MinDensity,
                                lineDensityShapeExtractionParameter.MaxDensity,
                                lineDensityShapeExtractionParameter.IsOutRange),
                        lineDensityShapeExtractionParameter.Number);

                    shapeExtractionDataList.Add(shapeExtractionData);
                }
                else if (lineMaxWidthShapeExtractionParameter != null)
                {
                    // The three line-width branches, for maximum, minimum and variance, all read
                    // MinLength and MaxLength from their parameters.
                    shapeExtractionData = new ShapeExtractionData(
                        ShapeExtractionMethod.LineMaxWidth,
                        new LineMaxWidthShapeExtraction(
                                lineMaxWidthShapeExtractionParameter.MinLength,
                                lineMaxWidthShapeExtractionParameter.MaxLength,
                                lineMaxWidthShapeExtractionParameter.IsOutRange),
                        lineMaxWidthShapeExtractionParameter.Number);

                    shapeExtractionDataList.Add(shapeExtractionData);
                }
                else if (lineMinWidthShapeExtractionParameter != null)
                {
                    shapeExtractionData = new ShapeExtractionData(
                        ShapeExtractionMethod.LineMinWidth,
                        new LineMinWidthShapeExtraction(
                                lineMinWidthShapeExtractionParameter.MinLength,
                                lineMinWidthShapeExtractionParameter.MaxLength,
                                lineMinWidthShapeExtractionParameter.IsOutRange),
                        lineMinWidthShapeExtractionParameter.Number);

                    shapeExtractionDataList.Add(shapeExtractionData);
                }
                else if (lineVarianceWidthShapeExtractionParameter != null)
                {
                    shapeExtractionData = new ShapeExtractionData(
                        ShapeExtractionMethod.LineVarianceWidth,
                        new LineVarianceWidthShapeExtraction(
                                lineVarianceWidthShapeExtractionParameter.MinLength,
                                lineVarianceWidthShapeExtractionParameter.MaxLength,
                                lineVarianceWidthShapeExtractionParameter.IsOutRange),
                        lineVarianceWidthShapeExtractionParameter.Number);

                    shapeExtractionDataList.Add(shapeExtractionData);
                }
            }
            // Returned through the IRuleBaseDataList interface. The list has one entry for each
            // parameter that matched a branch, in parameter order, including the leading
            // input-contour entry.
            return shapeExtractionDataList;
        }

        /// <summary>
        /// 形状特徴抽出ルールリストをパラメータに変換します。
        /// </summary>
        /// <param name="shapeExtractionDataList">形状特徴抽出ルールリスト</param>
        /// <returns>形状特徴抽出ルールパラメータ</returns>
        public static ShapeExtractionParameterList DataToParameter(ShapeExtractionDataList shapeExtractionDataList)
        {
            // Unlike CreateRuleBaseDataList, this method checks its input up front and names the
            // argument in the exception.
            if (shapeExtractionDataList == null)
            {
                throw new ArgumentNullException(nameof(shapeExtractionDataList));
            }
            // Parameters are collected in data-entry order, so the rebuilt list keeps the order
            // that CreateRuleBaseDataList produced.
            List<ShapeExtractionParameter> shapeExtractionParameters = new List<ShapeExtractionParameter>();
            foreach (var ruleBaseData in shapeExtractionDataList.RuleBaseDatas)
            {
                // Entries that are not ShapeExtractionData are skipped without error and leave no
                // parameter behind.
                var shapeExtractionData = ruleBaseData as ShapeExtractionData;
                if (shapeExtractionData != null)
                {
                    // Each cast gives null unless the extraction object has that type. The chain
                    // below checks the null extraction first and then these casts in order.
                    var areaShapeExtraction = shapeExtractionData.ShapeExtraction as AreaShapeExtraction;
                    var contourLengthShapeExtraction = shapeExtractionData.ShapeExtraction as ContourLengthShapeExtraction;
                    var holesShapeExtraction = shapeExtractionData.ShapeExtraction as HolesShapeExtraction;
                    var roundnessShapeExtraction = shapeExtractionData.ShapeExtraction as RoundnessShapeExtraction;
                    var circularityShapeExtraction = shapeExtractionData.ShapeExtraction as CircularityShapeExtraction;
                    var linearityShapeExtraction = shapeExtractionData.ShapeExtraction as LinearityShapeExtraction;
                    var convexHullShapeExtraction = shapeExtractionData.ShapeExtraction as ConvexHullShapeExtraction;
                    var lineLengthShapeExtraction = shapeExtractionData.ShapeExtraction as LineLengthShapeExtraction;
                    var polygonApproximationShapeExtraction = shapeExtractionData.ShapeExtraction as PolygonApproximationShapeExtraction;
                    var farthestDistanceShapeExtraction = shapeExtractionData.ShapeExtraction as FarthestDistanceShapeExtraction;
                    var lineSlopeShapeExtraction = shapeExtractionData.ShapeExtraction as LineSlopeShapeExtraction;
                    var countShapeExtraction = shapeExtractionData.ShapeExtraction as CountShapeExtraction;
                    var ellipseShortDiameterShapeExtraction = shapeExtractionData.ShapeExtraction as EllipseShortDiameterShapeExtraction;
                    var  ellipseLongDiameterShapeExtraction = shapeExtractionData.ShapeExtraction as EllipseLongDiameterShapeExtraction;
                    var lineDensityShapeExtraction = shapeExtractionData.ShapeExtraction as LineDensityShapeExtraction;
                    var lineMaxWidthShapeExtraction = shapeExtractionData.ShapeExtraction as LineMaxWidthShapeExtraction;
                    var lineMinWidthShapeExtraction = shapeExtractionData.ShapeExtraction as LineMinWidthShapeExtraction;
                    var lineVarianceWidthShapeExtraction = shapeExtractionData.ShapeExtraction as LineVarianceWidthShapeExtraction;

                    // Declared nullable, but every path that reaches the Add below assigns a
                    // constructed parameter. Entries with unmatched types leave the loop iteration
                    // through continue before reaching the Add.
                    ShapeExtractionParameter? shapeExtractionParameter;

                    var shapeExtraction = shapeExtractionData.ShapeExtraction;
                    // A null extraction object marks the input-contour entry, which matches what
                    // CreateRuleBaseDataList stores for InputContour.
                    if (shapeExtraction == null)
                    {
                        // The contour parameter is rebuilt from the list-level contour type,
                        // threshold and inverse flag rather than from the entry. Every
                        // null-extraction entry therefore produces a contour parameter with the
                        // same three values, and the entry's Number is not passed here.
                        shapeExtractionParameter = new InputContourShapeExtractionParameter(
                            shapeExtractionDataList.InputContourType,
                            shapeExtractionDataList.Threshold,
                            shapeExtractionDataList.Inverse);
                    }
                    else if (areaShapeExtraction != null)
                    {
                        // The remaining branches pass the entry's Number and the extraction object
                        // itself. The null-forgiving operator only silences the compiler, because
                        // shapeExtractionData was already checked for null above.
                        shapeExtractionParameter = new AreaShapeExtractionParameter(
                            shapeExtractionData!.Number,
                            areaShapeExtraction);
                    }
                    else if (contourLengthShapeExtraction != null)
                    {
                        shapeExtractionParameter = new ContourLengthShapeExtractionParameter(
                            shapeExtractionData!.Number,
                            contourLengthShapeExtraction);
                    }
                    else if (holesShapeExtraction != null)
                    {
                        shapeExtractionParameter = new HolesShapeExtractionParameter(
                            shapeExtractionData!.Number,
                            holesShapeExtraction);
                    }
                    else if (roundnessShapeExtraction != null)
                    {
                        shapeExtractionParameter = new RoundnessShapeExtractionParameter(
                            shapeExtractionData!.Number,
                            roundnessShapeExtraction);
                    }
                    else if (circularityShapeExtraction != null)
                    {
                        shapeExtractionParameter = new CircularityShapeExtractionParameter(
                            shapeExtractionData!.Number,
                            circularityShapeExtraction);
                    }
                    else if (linearityShapeExtraction != null)
                    {
                        shapeExtractionParameter = new LinearityShapeExtractionParameter(
                            shapeExtractionData!.Number,
                            linearityShapeExtraction);
                    }
                    else if (convexHullShapeExtraction != null)
                    {
                        shapeExtractionParameter = new ConvexHullShapeExtractionParameter(
                            shapeExtractionData!.Number,
                            convexHullShapeExtraction);
                    }
                    else if (lineLengthShapeExtraction != null)
                    {
                        shapeExtractionParameter = new LineLengthShapeExtractionParameter(
                            shapeExtractionData!.Number,
                            lineLengthShapeExtraction);
                    }
                    else if (polygonApproximationShapeExtraction != null)
                    {
                        shapeExtractionParameter = new PolygonApproximationShapeExtractionParameter(
                            shapeExtractionData!.Number,
                            polygonApproximationShapeExtraction);
                    }
                    else if (farthestDistanceShapeExtraction != null)
                    {
                        shapeExtractionParameter = new FarthestDistanceShapeExtractionParameter(
                            shapeExtractionData!.Number,
                            farthestDistanceShapeExtraction);
                    }
                    else if (lineSlopeShapeExtraction != null)
                    {
                        shapeExtractionParameter = new LineSlopeShapeExtractionParameter(
                            shapeExtractionData!.Number,
                            lineSlopeShapeExtraction);
                    }
                    else if (countShapeExtraction != null)
                    {
                        shapeExtractionParameter = new CountShapeExtractionParameter(
                            shapeExtractionData!.Number,
                            countShapeExtraction);
                    }
                    else if (ellipseShortDiameterShapeExtraction != null)
                    {
                        shapeExtractionParameter = new EllipseShortDiameterShapeExtractionParameter(
                            shapeExtractionData!.Number,
                            ellipseShortDiameterShapeExtraction);
                    }
                    else if (ellipseLongDiameterShapeExtraction != null)
                    {
                        shapeExtractionParameter = new EllipseLongDiameterShapeExtractionParameter(
                            shapeExtractionData!.Number,
                            ellipseLongDiameterShapeExtraction);
                    }
                    else if (lineDensityShapeExtraction != null)
                    {
                        shapeExtractionParameter = new LineDensityShapeExtractionParameter(
                            shapeExtractionData!.Number,
                            lineDensityShapeExtraction);
                    }
                    else if (lineMaxWidthShapeExtraction != null)
                    {
                        // Same pattern as the branches above, written on one line: the entry
                        // number plus the matched extraction object.
                        shapeExtractionParameter = new LineMaxWidthShapeExtractionParameter(shapeExtractionData!.Number, lineMaxWidthShapeExtraction);
                    }
                    else if (lineMinWidthShapeExtraction != null)
                    {
                        shapeExtractionParameter = new LineMinWidthShapeExtractionParameter(shapeExtractionData!.Number, lineMinWidthShapeExtraction);
                    }
                    else if (lineVarianceWidthShapeExtraction != null)
                    {
                        shapeExtractionParameter = new LineVarianceWidthShapeExtractionParameter(shapeExtractionData!.Number, lineVarianceWidthShapeExtraction);
                    }
                    else
                    {
                        // An extraction object of a type not listed here drops the entry from the
                        // result instead of throwing. A conversion through this method therefore
                        // loses such an entry.
                        continue;
                    }

                    // Only reached after one branch has assigned a parameter, so every added item
                    // is a constructed parameter.
                    shapeExtractionParameters.Add(shapeExtractionParameter);
                }
            }
            // The result can be passed back to CreateRuleBaseDataList only if the first data entry
            // had a null extraction, because that method requires an input-contour parameter
            // first. For example, entries [(InputContour, null, 0), (Area, extraction, 1)] come
            // back as an input-contour parameter followed by an Area parameter with Number 1.
            return new ShapeExtractionParameterList(shapeExtractionParameters, shapeExtractionDataList.InputContourType);
        }
        #endregion
    }
}
