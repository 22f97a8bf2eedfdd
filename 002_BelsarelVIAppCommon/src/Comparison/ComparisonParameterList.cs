/*
 * Base for a typed list of comparison parameters that a subclass turns into comparison data for a
 * task through CreateComparisonDataList; the list and its type are serialized but can only be set
 * from the constructor or by deserialization.
 */
namespace Belsarel.VI.App.Common.Comparison;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Prediction.Image.Comparison;

[Serializable]
[DataContract]
public abstract class ComparisonParameterList : IComparisonParameterList
{
#region Private fields


	[DataMember(Name = "comparisonParameters")]
	private List<IComparisonParameter> _ComparisonParameters = null!;


#endregion

#region Public properties


	[DataMember(Name = "comparisonType")]
	public ComparisonType ComparisonType { get; private set; }

	public IReadOnlyList<IComparisonParameter> ComparisonParameters
	{
		get
		{
			return _ComparisonParameters;
		}
		private set
		{
			// Stores a copy, so later changes to the caller's list do not reach this one; a null
			// argument makes ToList throw ArgumentNullException.
			_ComparisonParameters = value.ToList();
		}
	}


#endregion

#region Public methods


	/// <inheritdoc />
	public abstract IComparisonDataList CreateComparisonDataList(TaskData taskData);


#endregion

#region Protected methods


	protected ComparisonParameterList(ComparisonType comparisonType, IReadOnlyList<IComparisonParameter> parameters)
	{
		ComparisonType = comparisonType;
		ComparisonParameters = parameters;
	}


#endregion
}
