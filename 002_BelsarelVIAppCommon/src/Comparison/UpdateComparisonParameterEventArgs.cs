/*
 * Immutable payload for the update callback, naming the comparison type and the parameter that
 * changed; the ROI setters pass the ROI type and the sender itself.
 */
namespace Belsarel.VI.App.Common.Comparison;

using System;

using Belsarel.VI.Core.Prediction.Image.Comparison;

public class UpdateComparisonParameterEventArgs : EventArgs
{
#region Public properties


	public ComparisonType ComparisonType { get; }

	public IComparisonParameter ComparisonParameter { get; }


#endregion

#region Public methods


	public UpdateComparisonParameterEventArgs(ComparisonType comparisonType, IComparisonParameter comparisonParameter)
    {
        ComparisonType = comparisonType;
        ComparisonParameter = comparisonParameter;
    }


#endregion
}
