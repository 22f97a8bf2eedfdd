/*
 * Shared settings for each ROI comparison rule: the ROI method, fixed by the subclass, plus the
 * base extraction choice, direction, representative value, rate and offset bounds and three flags.
 * Every setter stores its value and then raises the update callback with the ROI comparison type
 * and this parameter, so listeners can react to any edit. ROIParameterList reads these settings to
 * build base extractors and comparison objects.
 */
namespace Belsarel.VI.App.Common.Comparison.ROI;

using System;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Prediction.Image.Comparison;
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI;
using Belsarel.VI.Core.Prediction.Image.Comparison.ROI.Extraction;

[Serializable]
[DataContract]
public abstract class ROIParameter : ComparisonParameter
{
#region Private fields


	/// <summary>
	/// Decides in CreateBaseExtraction whether Direction or RepresentativeValue is used; the other
	/// one is ignored.
	/// </summary>
	private BaseExtractionType _BaseExtractionType;

	private Direction _Direction;

	private RepresentativeValue _RepresentativeValue;

	private double _MinRate;

	private double _MaxRate;

	private double _MinOffset;

	private double _MaxOffset;

	private bool _IsOutRange;

	private bool _IsBaseInclude;

    private bool _UseFixedOffsets;


#endregion

#region Public properties


	/// <summary>
	/// Set once from the subclass constructor; the private setter also lets deserialization restore
	/// it.
	/// </summary>
	[DataMember(Name = "roiMethod")]
	public ROIMethod ROIMethod { get; private set; }

	[DataMember(Name = "baseExtractionType")]
	public BaseExtractionType BaseExtractionType
	{
		get
		{
			return _BaseExtractionType;
		}
		set
		{
			_BaseExtractionType = value;
			// There is no equality check: assigning the current value again still raises the
			// callback, and each call creates new event args.
			UpdateComparisonParameterEventArgs?.Invoke(this, new UpdateComparisonParameterEventArgs(ComparisonType, this));
		}
	}

	[DataMember(Name = "direction")]
	public Direction Direction
	{
		get
		{
			return _Direction;
		}
		set
		{
			_Direction = value;
			UpdateComparisonParameterEventArgs?.Invoke(this, new UpdateComparisonParameterEventArgs(ComparisonType, this));
		}
	}

	[DataMember(Name = "representativeValue")]
	public RepresentativeValue RepresentativeValue
	{
		get
		{
			return _RepresentativeValue;
		}
		set
		{
			_RepresentativeValue = value;
			UpdateComparisonParameterEventArgs?.Invoke(this, new UpdateComparisonParameterEventArgs(ComparisonType, this));
		}
	}

	/// <summary>
	/// MinRate through UseFixedOffsets are passed unchanged to the comparison constructors in
	/// ROIParameterList, in the order min rate, max rate, min offset, max offset, out-of-range
	/// flag, base-include flag, fixed-offset flag.
	/// </summary>
	[DataMember(Name = "minRate")]
	public double MinRate
	{
		get
		{
			return _MinRate;
		}
		set
		{
			_MinRate = value;
			UpdateComparisonParameterEventArgs?.Invoke(this, new UpdateComparisonParameterEventArgs(ComparisonType, this));
		}
	}

	[DataMember(Name = "maxRate")]
	public double MaxRate
	{
		get
		{
			return _MaxRate;
		}
		set
		{
			_MaxRate = value;
			UpdateComparisonParameterEventArgs?.Invoke(this, new UpdateComparisonParameterEventArgs(ComparisonType, this));
		}
	}

	[DataMember(Name = "minOffset")]
	public double MinOffset
	{
		get
		{
			return _MinOffset;
		}
		set
		{
			_MinOffset = value;
			UpdateComparisonParameterEventArgs?.Invoke(this, new UpdateComparisonParameterEventArgs(ComparisonType, this));
		}
	}

	[DataMember(Name = "maxOffset")]
	public double MaxOffset
	{
		get
		{
			return _MaxOffset;
		}
		set
		{
			_MaxOffset = value;
			UpdateComparisonParameterEventArgs?.Invoke(this, new UpdateComparisonParameterEventArgs(ComparisonType, this));
		}
	}

	[DataMember(Name = "isOutRange")]
	public bool IsOutRange
	{
		get
		{
			return _IsOutRange;
		}
		set
		{
			_IsOutRange = value;
			UpdateComparisonParameterEventArgs?.Invoke(this, new UpdateComparisonParameterEventArgs(ComparisonType, this));
		}
	}

	[DataMember(Name = "isBaseInclude")]
	public bool IsBaseInclude
	{
		get
		{
			return _IsBaseInclude;
		}
		set
		{
			_IsBaseInclude = value;
			UpdateComparisonParameterEventArgs?.Invoke(this, new UpdateComparisonParameterEventArgs(ComparisonType, this));
		}
	}

	[DataMember(Name = "useFixedOffsets")]
	public bool UseFixedOffsets
	{
		get
		{
			return _UseFixedOffsets;
		}
		set
		{
			_UseFixedOffsets = value;
			UpdateComparisonParameterEventArgs?.Invoke(this, new UpdateComparisonParameterEventArgs(ComparisonType, this));
		}
	}


#endregion

#region Protected methods


	protected ROIParameter(ROIMethod roiMethod, int number)
		: base(ComparisonType.ROI, number)
	{
		ROIMethod = roiMethod;
	}


#endregion
}
