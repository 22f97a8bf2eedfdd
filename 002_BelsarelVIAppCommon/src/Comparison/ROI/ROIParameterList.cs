/*
 * Converts between editable ROI parameters and ROI comparison data. CreateComparisonDataList walks
 * the parameters in order and, for each concrete type, builds a base extractor with
 * CreateBaseExtraction and a matching comparison that carries the rates, offsets and flags,
 * wrapped with the ROI method and number; input parameters get no comparison. DataToParameter goes
 * the other way and picks the parameter type from the comparison's runtime type. The KnownType
 * attributes let the serializer restore the concrete subclasses held in the interface-typed list.
 */
namespace Belsarel.VI.App.Common.Comparison.ROI;

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Prediction.Image.Comparison;
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI;
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI.Extraction;

[Serializable]
[DataContract]
[KnownType(typeof(InputROIParameter))]
[KnownType(typeof(BrightnessROIParameter))]
[KnownType(typeof(AreaROIParameter))]
[KnownType(typeof(WidthROIParameter))]
[KnownType(typeof(HeightROIParameter))]
public class ROIParameterList : ComparisonParameterList
{
    /// <summary>
    /// Accepts only ROIParameter instances; the base constructor copies the list.
    /// </summary>
    public ROIParameterList(IReadOnlyList<ROIParameter> roiParameters)
        : base(ComparisonType.ROI, roiParameters)
    {
    }


    /// <summary>
    /// ROI基準抽出クラスを作成する。
    /// </summary>
    public static IBaseExtraction CreateBaseExtraction(ROIParameter roiParameter)
	{
		ArgumentNullException.ThrowIfNull(roiParameter);

		// Direction uses only the parameter's Direction; Value uses the representative value plus
		// a value type chosen from the concrete subclass; any other extraction type throws.
		var baseExtractionType = roiParameter.BaseExtractionType;

		switch (baseExtractionType)
		{
			case BaseExtractionType.Direction:
				DirectionBaseExtraction directionBaseExtraction = new DirectionBaseExtraction(roiParameter.Direction);
				return directionBaseExtraction;

			case BaseExtractionType.Value:
				// 値
				switch (roiParameter)
				{
					// Only brightness also passes its channel to the extractor.
					case BrightnessROIParameter brightnessROIParameter:
						// 明度

						var brightnessValueBaseExtraction = new ValueBaseExtraction(ComparisonROIValueType.Brightness, roiParameter.RepresentativeValue, brightnessROIParameter.BrightnessType);
						return brightnessValueBaseExtraction;
					
					case AreaROIParameter:
						// 面積

						var areaValueBaseExtraction = new ValueBaseExtraction(ComparisonROIValueType.Area, roiParameter.RepresentativeValue);
						return areaValueBaseExtraction;

					case WidthROIParameter:
						// 幅

						var  widthValueBaseExtraction = new ValueBaseExtraction(ComparisonROIValueType.Width, roiParameter.RepresentativeValue);
						return widthValueBaseExtraction;
					
					case HeightROIParameter:
						// 高さ
						
						var heightValueBaseExtraction = new ValueBaseExtraction(ComparisonROIValueType.Height, roiParameter.RepresentativeValue);
						return heightValueBaseExtraction;

					// An InputROIParameter, or any other subclass, that reaches the Value branch
					// throws here with the parameter's name.
					default:
						throw new ArgumentOutOfRangeException(nameof(roiParameter));
				}
			default:

				// The exception's parameter name is the enum value's name rather than an argument
				// name.
				throw new ArgumentOutOfRangeException(roiParameter.BaseExtractionType.ToString());
		}
	}


	/// <inheritdoc />
	public override IComparisonDataList CreateComparisonDataList(TaskData taskData)
	{
		// Items keep the order of ComparisonParameters, one for each recognized parameter.
		var comparisonDataList = new ROIComparisonDataList();

		foreach (var parameter in ComparisonParameters)
		{
			// A parameter of a type not listed here matches no case and is left out of the result
			// without an error.
			switch (parameter)
			{
				// Input rules get no comparison and ROIMethod.Input; the null comparison is what
				// DataToParameter reads back as an input rule.
				case InputROIParameter inputROIParameter:
					{
						var comparisonData = new ROIComparisonData(ROIMethod.Input, null, inputROIParameter.Number);

						comparisonDataList.Add(comparisonData);

						break;
					}

				case BrightnessROIParameter brightnessROIParameter:
					{
						// CreateBaseExtraction runs for each non-input parameter, so an
						// unsupported extraction setting throws and aborts the whole conversion.
						var brightnessROIComparison = new BrightnessROIComparison(CreateBaseExtraction(brightnessROIParameter),
							brightnessROIParameter.MinRate, brightnessROIParameter.MaxRate,
							brightnessROIParameter.MinOffset, brightnessROIParameter.MaxOffset,
							brightnessROIParameter.IsOutRange, brightnessROIParameter.IsBaseInclude,
						 brightnessROIParameter.BrightnessType,
							brightnessROIParameter.UseFixedOffsets);

						// DataToParameter ignores this method and rebuilds only from the
						// comparison's runtime type.
						var comparisonData = new ROIComparisonData(ROIMethod.Brightness, brightnessROIComparison, brightnessROIParameter.Number);
						comparisonDataList.Add(comparisonData);
						break;
					}

				case AreaROIParameter areaROIParameter:
					{
						var areaROIComparison = new AreaROIComparison(CreateBaseExtraction(areaROIParameter),
							areaROIParameter.MinRate, areaROIParameter.MaxRate,
							areaROIParameter.MinOffset, areaROIParameter.MaxOffset,
							areaROIParameter.IsOutRange, areaROIParameter.IsBaseInclude,
							areaROIParameter.UseFixedOffsets);

						var comparisonData = new ROIComparisonData(ROIMethod.Area, areaROIComparison, areaROIParameter.Number);
						comparisonDataList.Add(comparisonData);
						break;
					}

				case WidthROIParameter widthROIParameter:
					{
						var widthROIComparison = new WidthROIComparison(CreateBaseExtraction(widthROIParameter),
							widthROIParameter.MinRate, widthROIParameter.MaxRate,
							widthROIParameter.MinOffset, widthROIParameter.MaxOffset,
							widthROIParameter.IsOutRange, widthROIParameter.IsBaseInclude,
							widthROIParameter.UseFixedOffsets);

						var comparisonData = new ROIComparisonData(ROIMethod.Width, widthROIComparison, widthROIParameter.Number);
						comparisonDataList.Add(comparisonData);
						break;
					}

				case HeightROIParameter heightROIParameter:
					{
						var heightROIComparison = new HeightROIComparison(CreateBaseExtraction(heightROIParameter),
							heightROIParameter.MinRate, heightROIParameter.MaxRate,
							heightROIParameter.MinOffset, heightROIParameter.MaxOffset,
							heightROIParameter.IsOutRange, heightROIParameter.IsBaseInclude,
							heightROIParameter.UseFixedOffsets);

						var comparisonData = new ROIComparisonData(ROIMethod.Height, heightROIComparison, heightROIParameter.Number);
						comparisonDataList.Add(comparisonData);
						break;
					}
			}
		}

		return comparisonDataList;
	}


	public static ROIParameterList DataToParameter(ROIComparisonDataList roiComparisonDataList)
	{
		ArgumentNullException.ThrowIfNull(roiComparisonDataList);

		var roiParameters = new List<ROIParameter>();

		foreach (var item in roiComparisonDataList.ComparisonDatas)
		{
			// Entries that are not ROIComparisonData are skipped rather than failing.
			if (item is not ROIComparisonData roiComparisonData)
			{
				continue;
			}

			// A comparison of a type not handled below adds no parameter, so the result can be
			// shorter than the input.
			switch (roiComparisonData.ROIComparison)
			{
				// A null comparison marks an input rule; the new InputROIParameter is created
				// without the item's number.
				case null:
					{
						var inputROIParameter = new InputROIParameter();
						roiParameters.Add(inputROIParameter);
						break;
					}
				case BrightnessROIComparison brightnessROIComparison:
					{
						// The copy constructors read the rates, offsets, flags and, for
						// brightness, the channel from the comparison; BaseExtractionType,
						// Direction and RepresentativeValue are not taken from it.
						var brightnessROIParameter = new BrightnessROIParameter(item.Number, brightnessROIComparison);
						roiParameters.Add(brightnessROIParameter);
						break;
					}

				case AreaROIComparison areaROIComparison:
					{
						var areaROIParameter = new AreaROIParameter(item.Number, areaROIComparison);
						roiParameters.Add(areaROIParameter);
						break;
					}

				case WidthROIComparison widthROIComparison:
					{
						var widthROIParameter = new WidthROIParameter(item.Number, widthROIComparison);
						roiParameters.Add(widthROIParameter);
						break;
					}

				case HeightROIComparison heightROIComparison:
					{
						var heightROIParameter = new HeightROIParameter(item.Number, heightROIComparison);
						roiParameters.Add(heightROIParameter);
						break;
					}
			}
		}

		return new ROIParameterList(roiParameters);
	}
}
