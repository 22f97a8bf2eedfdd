/*
 * Base for comparison settings: the comparison type is fixed by the constructor, the number can be
 * changed freely, and both are serialized under camel-case member names.
 */
namespace Belsarel.VI.App.Common.Comparison;

using System;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Prediction.Image.Comparison;

[Serializable]
[DataContract]
public abstract class ComparisonParameter : IComparisonParameter
{
#region Private fields


	private ComparisonType _ComparisonType;

	private int _Number;


#endregion

#region Public events


	/// <summary>
	/// Subclass setters invoke this after a change; it is kept out of the data contract and, since
	/// data contract deserialization skips constructors, it starts null on a restored object.
	/// </summary>
	[IgnoreDataMember]
	public EventHandler<UpdateComparisonParameterEventArgs>? UpdateComparisonParameterEventArgs { get; set; }


#endregion

#region Public properties


	[DataMember(Name = "comparisonType")]
	public ComparisonType ComparisonType
	{
		get
		{
			return _ComparisonType;
		}
		private set
		{
			_ComparisonType = value;
		}
	}

	[DataMember(Name = "number")]
	public int Number
	{
		get
		{
			return _Number;
		}
		set
		{
			_Number = value;
		}
	}


#endregion

#region Protected methods


	protected ComparisonParameter(ComparisonType comparisonType, int number)
	{
		_ComparisonType = comparisonType;
		_Number = number;
	}


#endregion
}
