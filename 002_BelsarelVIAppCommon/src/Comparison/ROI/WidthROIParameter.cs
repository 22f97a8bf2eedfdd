/*
 * Width comparison settings, created either with default bounds or from an existing width
 * comparison so it can be edited.
 */
namespace Belsarel.VI.App.Common.Comparison.ROI;

using System;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Prediction.Image.Comparison;
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI;

[Serializable]
[DataContract]
public class WidthROIParameter : ROIParameter
{
	public WidthROIParameter(int number)
		: base(ROIMethod.Width, number)
	{
		// Starts with rates from 0.1 to 2.0, zero offsets and all flags off; no callback is
		// attached yet, so nothing is notified.
		MinRate = 0.1;
		MaxRate = 2.0;
		MinOffset = 0;
		MaxOffset = 0;
		IsOutRange = false;
		IsBaseInclude = false;
		UseFixedOffsets = false;
	}

	public WidthROIParameter(int number, WidthROIComparison widthROIComparison)
		: base(ROIMethod.Width, number)
	{
		ArgumentNullException.ThrowIfNull(widthROIComparison);

		MinRate = widthROIComparison.MinRate;
		MaxRate = widthROIComparison.MaxRate;
		MinOffset = widthROIComparison.MinOffset;
		MaxOffset = widthROIComparison.MaxOffset;
		IsOutRange = widthROIComparison.IsOutRange;
		IsBaseInclude = widthROIComparison.IsBaseInclude;
		UseFixedOffsets = widthROIComparison.UseFixedOffsets;
	}
}
