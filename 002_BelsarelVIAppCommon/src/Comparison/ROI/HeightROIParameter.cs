/*
 * Height comparison settings, built either from defaults or from an existing height comparison for
 * editing.
 */
namespace Belsarel.VI.App.Common.Comparison.ROI;

using System;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Prediction.Image.Comparison;
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI;

[Serializable]
[DataContract]
public class HeightROIParameter : ROIParameter
{
	public HeightROIParameter(int number)
		: base(ROIMethod.Height, number)
	{
		// Defaults give a rate range from 0.1 to 2.0 with both offsets at zero; setters called
		// here notify no one because no handler can be attached yet.
		MinRate = 0.1;
		MaxRate = 2.0;
		MinOffset = 0;
		MaxOffset = 0;
		IsOutRange = false;
		IsBaseInclude = false;
		UseFixedOffsets = false;
	}

	public HeightROIParameter(int number, HeightROIComparison heightROIComparison)
		: base(ROIMethod.Height, number)
	{
		ArgumentNullException.ThrowIfNull(heightROIComparison);

		MinRate = heightROIComparison.MinRate;
		MaxRate = heightROIComparison.MaxRate;
		MinOffset = heightROIComparison.MinOffset;
		MaxOffset = heightROIComparison.MaxOffset;
		IsOutRange = heightROIComparison.IsOutRange;
		IsBaseInclude = heightROIComparison.IsBaseInclude;
		UseFixedOffsets = heightROIComparison.UseFixedOffsets;
	}
}
