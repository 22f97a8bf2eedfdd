/*
 * Area comparison settings, either filled with defaults for a new rule or copied from an existing
 * area comparison so that it can be edited.
 */
namespace Belsarel.VI.App.Common.Comparison.ROI;

using System;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Prediction.Image.Comparison;
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI;

[Serializable]
[DataContract]
public class AreaROIParameter : ROIParameter
{
	public AreaROIParameter(int number)
		: base(ROIMethod.Area, number)
	{
		// The setters raise the update callback, but no handler can be attached yet inside a
		// constructor, so these defaults notify no one.
		MinRate = 0.1;
		MaxRate = 2.0;
		MinOffset = 0;
		MaxOffset = 0;
		IsOutRange = false;
		IsBaseInclude = false;
		UseFixedOffsets = false;
	}

	public AreaROIParameter(int number, AreaROIComparison areaROIComparison)
		: base(ROIMethod.Area, number)
	{
		ArgumentNullException.ThrowIfNull(areaROIComparison);

		MinRate = areaROIComparison.MinRate;
		MaxRate = areaROIComparison.MaxRate;
		MinOffset = areaROIComparison.MinOffset;
		MaxOffset = areaROIComparison.MaxOffset;
		IsOutRange = areaROIComparison.IsOutRange;
		IsBaseInclude = areaROIComparison.IsBaseInclude;
		UseFixedOffsets = areaROIComparison.UseFixedOffsets;
	}
}
