/*
 * Holds the filter settings shared by the segmentation and shape-extraction conditions: a class
 * name, plus thresholds with optional operators for blob area, width, height, count and total
 * area. A null operator turns its rule off. By default only the count rule is active, using
 * GreatEqual against 1.
 */
using System.Runtime.Serialization;

using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Inspection
{
	/// <summary>
	/// 領域分割を対象とした検査条件の基底クラスを表します。
	/// </summary>
	[DataContract]
	public abstract class SegmentationInspectionItemConditionBase : TaskInspectionItemCondition
	{
		#region Properties

		/// <summary>
		/// クラス名を取得または設定します。
		/// </summary>
		[DataMember(Name = "className")]
		public string ClassName { get; set; }

		/// <summary>
		/// 面積の閾値を取得または設定します。
		/// </summary>
		public int Area
		{
			get => this._Area;
			set
			{
				// A negative value is ignored and the previous one stays. The serializer writes
				// the backing field directly, so stored data skips this check. The width, height,
				// count and total-area setters follow the same rule.
				if (value < 0)
					return;

				this._Area = value;
			}
		}

		/// <summary>
		/// 面積の演算子を取得または設定します。
		/// </summary>
		[DataMember(Name = "areaOperator")]
		public ComparisonSizeLimitedOperator? AreaOperator { get; set; }

		/// <summary>
		/// 個数の閾値を取得または設定します。
		/// </summary>
		public int Count
		{
			get => this._Count;
			set
			{
				// Count starts at 1 and CountOperator at GreatEqual, so a new condition's count
				// rule is active from the start.
				if (value < 0)
					return;

				this._Count = value;
			}
		}

		/// <summary>
		/// 個数の演算子を取得または設定します。
		/// </summary>
		[DataMember(Name = "countOperator")]
		public ComparisonOperator? CountOperator { get; set; } = ComparisonOperator.GreatEqual;

		/// <summary>
		/// 幅の閾値を取得または設定します。
		/// </summary>
		public int Width
		{
			get => this._Width;
			set
			{
				if (value < 0)
					return;

				this._Width = value;
			}
		}

		/// <summary>
		/// 幅の演算子を取得または設定します。
		/// </summary>
		[DataMember(Name = "widthOperator")]
		public ComparisonSizeLimitedOperator? WidthOperator { get; set; }

		/// <summary>
		/// 高さの閾値を取得または設定します。
		/// </summary>
		public int Height
		{
			get => this._Height;
			set
			{
				if (value < 0)
					return;

				this._Height = value;
			}
		}

		/// <summary>
		/// 高さの演算子を取得または設定します。
		/// </summary>
		[DataMember(Name = "heightOperator")]
		public ComparisonSizeLimitedOperator? HeightOperator { get; set; }

		/// <summary>
		/// 面積の総和を取得または設定します。
		/// </summary>
		public int TotalArea
		{
			get => this._TotalArea;
			set
			{
				// In both derived Evaluate methods, TotalArea is compared with the summed area of
				// the filtered blobs, and only when the count rule fails.
				if (value < 0)
					return;

				this._TotalArea = value;
			}
		}

		/// <summary>
		/// 面積の総和の演算子を取得または設定します。
		/// </summary>
		[DataMember(Name = "totalAreaOperator")]
		public ComparisonSizeLimitedOperator? TotalAreaOperator { get; set; }

		#endregion

		#region Fields

		/// <summary>
		/// 面積の閾値を格納するフィールド。
		/// </summary>
		[DataMember(Name = "area")]
		private int _Area;

		/// <summary>
		/// 個数の閾値を格納するフィールド。
		/// </summary>
		[DataMember(Name = "count")]
		private int _Count = 1;

		/// <summary>
		/// 幅の閾値を格納するフィールド。
		/// </summary>
		[DataMember(Name = "width")]
		private int _Width;

		/// <summary>
		/// 高さの閾値を格納するフィールド。
		/// </summary>
		[DataMember(Name = "height")]
		private int _Height;

		/// <summary>
		/// 面積の総和の閾値を格納するフィールド。
		/// </summary>
		[DataMember(Name = "totalArea")]
		private int _TotalArea;

		#endregion
	}
}
