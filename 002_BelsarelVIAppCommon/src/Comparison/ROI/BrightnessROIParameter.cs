/*
 * Brightness comparison settings: adds a brightness channel to the shared ROI settings, and that
 * channel feeds both the value-based base extraction and the brightness comparison.
 */
namespace Belsarel.VI.App.Common.Comparison.ROI;

using System;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.Comparison;
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI;

[Serializable]
[DataContract]
public class BrightnessROIParameter : ROIParameter
{
	public BrightnessROIParameter(int number)
		: base(ROIMethod.Brightness, number)
	{
		MinRate = 0.1;
		MaxRate = 2.0;
		MinOffset = 0;
		MaxOffset = 0;
		IsOutRange = false;
		IsBaseInclude = false;
		// The field is written directly, so unlike the other defaults this step never goes through
		// a setter and never raises the callback.
		_BrightnessType = BrightnessType.R;
		UseFixedOffsets = false;
	}

	public BrightnessROIParameter(int number, BrightnessROIComparison brightnessROIComparison)
		: base(ROIMethod.Brightness, number)
	{
		ArgumentNullException.ThrowIfNull(brightnessROIComparison);

		MinRate = brightnessROIComparison.MinRate;
		MaxRate = brightnessROIComparison.MaxRate;
		MinOffset = brightnessROIComparison.MinOffset;
		MaxOffset = brightnessROIComparison.MaxOffset;
		IsOutRange = brightnessROIComparison.IsOutRange;
		IsBaseInclude = brightnessROIComparison.IsBaseInclude;
		_BrightnessType = brightnessROIComparison.BrightnessType;
		UseFixedOffsets = brightnessROIComparison.UseFixedOffsets;
	}


	/// <summary>
	/// Backing field only; the property below carries the "brightnessType" data member name.
	/// </summary>
	private BrightnessType _BrightnessType; 

	[DataMember(Name = "brightnessType")]
	public BrightnessType BrightnessType
	{
		get
		{
			return _BrightnessType;
		}
		set
		{
			// The value is stored before the callback runs, so handlers that read this parameter
			// already see the new channel.
			_BrightnessType = value;
			UpdateComparisonParameterEventArgs?.Invoke(this, new UpdateComparisonParameterEventArgs(ComparisonType, this));
		}
	}
}
