/*
 * Judges a segmentation condition by thresholding each region's class score map between a lower
 * and an upper bound, splitting the mask into connected blobs and keeping those that pass the size
 * filters. Evaluate picks one class per region and builds a binary mask from two Execute calls
 * joined by a bitwise AND. It then maps every blob into source coordinates with Transform and
 * applies the inherited area, width, height, count and total-area rules. The lower bound accepts
 * only Greater-type operators and the upper bound only Less-type ones, and both thresholds stay
 * between 0 and 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Diagnosis;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Prediction.Image.Output;

namespace Belsarel.VI.Core.Prediction.Image.Inspection
{
	/// <summary>
	/// 領域分割を対象とした検査条件を表します。
	/// </summary>
	[DataContract]
	public class SegmentationInspectionItemCondition : SegmentationInspectionItemConditionBase
	{
		#region Properties

		/// <summary>
		/// 下限閾値を取得または設定します。
		/// </summary>
		public double LowerThreshold
		{
			get => this._LowerThreshold;
			set
			{
				// A value outside 0 to 1 is dropped silently and the old threshold stays; the
				// serializer writes the backing field directly, so stored data skips this check.
				if (value < 0 || value > 1)
					return;

				this._LowerThreshold = value;
			}
		}

		/// <summary>
		/// 下限閾値の演算子を取得または設定します。
		/// </summary>
		/// <exception cref="NotSupportedException"><see cref="ComparisonSizeLimitedOperator.Less"/>もしくは<see cref="ComparisonSizeLimitedOperator.LessEqual"/>が指定されました。</exception>
		public ComparisonSizeLimitedOperator? LowerThresholdOperator
		{
			get => this._LowerThresholdOperator;
			set
			{
				// Only Greater, GreatEqual or null may bound from below; null leaves this side
				// unbounded through Execute.
				if (value is ComparisonSizeLimitedOperator.Less or ComparisonSizeLimitedOperator.LessEqual)
					throw new NotSupportedException();

				this._LowerThresholdOperator = value;
			}
		}

		/// <summary>
		/// 上限閾値を取得または設定します。
		/// </summary>
		public double UpperThreshold
		{
			get => this._UpperThreshold;
			set
			{
				if (value is < 0 or > 1)
					return;

				this._UpperThreshold = value;
			}
		}

		/// <summary>
		/// 上限閾値の演算子を取得または設定します。
		/// </summary>
		/// <exception cref="NotSupportedException"><see cref="ComparisonSizeLimitedOperator.Greater"/>もしくは<see cref="ComparisonSizeLimitedOperator.GreatEqual"/>が指定されました。</exception>
		public ComparisonSizeLimitedOperator? UpperThresholdOperator
		{
			get => this._UpperThresholdOperator;
			set
			{
				// This mirrors the lower operator: only Less, LessEqual or null are kept.
				if (value is ComparisonSizeLimitedOperator.Greater or ComparisonSizeLimitedOperator.GreatEqual)
					throw new NotSupportedException();

				this._UpperThresholdOperator = value;
			}
		}

		#endregion

		#region Methods

		public override ITaskInspectionItemConditionOutput Evaluate(ITaskOutput taskOutput)
		{
			if (taskOutput is null)
				throw new ArgumentNullException(nameof(taskOutput));

			if (taskOutput is not SegmentationTaskOutput output)
				throw new InvalidOperationException(nameof(taskOutput));

			var conditionOutput = new SegmentationInspectionItemConditionOutput { Id = this.Id };

			// With both operators null, no mask is built and both blob lists come back empty,
			// without any count or area rule being applied.
			if (this.LowerThresholdOperator == null && this.UpperThresholdOperator == null)
			{
				conditionOutput.Blobs = new List<IBlob>();
				conditionOutput.AllBlobs = new List<IBlob>();

				return conditionOutput;
			}

			var correctBlobs = new List<IBlob>();
			var blobs = new List<IBlob>();

			foreach (var region in output.Regions)
			{
				ISegmentationClassOutput segClassOutput = null;

				// With a class name, the first class whose name matches exactly is used; without
				// one, the region's first class is used.
				if (this.ClassName != null)
				{
					foreach (var segClass in region.Classes)
					{
						if (segClass.ClassName == this.ClassName)
						{
							segClassOutput = segClass;
							break;
						}
					}
				}
				else
				{
					segClassOutput = region.Classes.FirstOrDefault();
				}

				// A region with no matching class, or with no classes at all, stops the whole
				// evaluation.
				if (segClassOutput == null)
				{
					throw new InvalidOperationException();
				}

				LogManager.Logger.Debug("领域分割" + this.Id, null);

				// All three images are disposed at the end of each region's pass; the AND writes
				// into lowerThresholdedImage, which then keeps only pixels that pass both bounds.
				using var image = segClassOutput.ScoreMap.CreateImage();
				using var lowerThresholdedImage = Execute(image, this.LowerThreshold, this.LowerThresholdOperator);
				using var upperThresholdedImage = Execute(image, this.UpperThreshold, this.UpperThresholdOperator);
				lowerThresholdedImage.BitwiseAnd(upperThresholdedImage, null);

				var key = Profiler.GenerateID("Segmentation Blob");
				Profiler.Start(key);

				var connectedComponetBlobs = lowerThresholdedImage.GetConnectedComponetBlobs();
				Profiler.End(key);

				foreach (var blob in connectedComponetBlobs)
				{
					// Every blob enters the full list in source coordinates, including blobs that
					// the filters below reject.
					var transformedBlob = Transform(blob, region.ROI);
					blobs.Add(transformedBlob);

					// The size filters test the untransformed blob's area, width and height; a
					// null operator skips its filter.
					if (this.AreaOperator != null)
					{
						if (!this.AreaOperator.Value.Evaluate(blob.Area, this.Area))
						{
							continue;
						}
					}

					if (this.WidthOperator != null)
					{
						if (!this.WidthOperator.Value.Evaluate(blob.Width, this.Width))
						{
							continue;
						}
					}

					if (this.HeightOperator != null)
					{
						if (!this.HeightOperator.Value.Evaluate(blob.Height, this.Height))
						{
							continue;
						}
					}

					correctBlobs.Add(transformedBlob);
				}
			}

			conditionOutput.Blobs = correctBlobs;
			conditionOutput.AllBlobs = blobs;

			if (this.CountOperator != null)
			{
				conditionOutput.Result = this.CountOperator.Value.Evaluate(conditionOutput.Count, this.Count);
			}

			// A passing count returns at once, so the total-area rule is only a fallback for a
			// failed count check.
			if (conditionOutput.Result)
			{
				return conditionOutput;
			}

			if (this.TotalAreaOperator == null)
			{
				return conditionOutput;
			}

			// The sum covers only the blobs that passed the size filters, across all regions.
			var value = correctBlobs.Sum(x => x.Area);
			conditionOutput.Result = this.TotalAreaOperator.Value.Evaluate(value, this.TotalArea);

			return conditionOutput;
		}

		/// <summary>
		/// ソース座標系の検査対象座標を、変換先座標系の座標に変換し、結果を取得します。
		/// </summary>
		/// <param name="blob">座標を変換する検査対象データ。</param>
		/// <param name="roi">ソース座標系の関心領域。</param>
		/// <returns>変換先の座標系で、座標を変換した検査領域。</returns>
		private static IBlob Transform(IBlob blob, IBoundingBox roi)
		{
			// The ROI maps the blob's rectangle and centroid back into the source frame, which can
			// add a rotation angle; area, label and threshold are copied unchanged.
			var transformedRoi = roi.CreateRotationRectangleBoundingBox(blob.Rect);
			var transformedPoint = roi.CreateRotationPointBoundingBox(blob.Centroid, false);

			return new Blob
			{
				Area = blob.Area,
				// 重心点
				Centroid = transformedPoint,
				Label = blob.Label,
				Threshold = blob.Threshold,
				// 矩形領域
				Rect = transformedRoi.Rect,
				// 回転した角度
				Angle = transformedRoi.Angle,
			};
		}

		/// <summary>
		/// 指定した閾値で画像を二値化し、結果を取得します。
		/// </summary>
		/// <param name="image">二値化する画像。</param>
		/// <param name="threshold">閾値。</param>
		/// <param name="thresholdOperator">閾値の演算子。</param>
		/// <returns>二値化された画像。</returns>
		private IImage Execute(IImage image, double threshold, ComparisonSizeLimitedOperator? thresholdOperator)
		{
			// A missing operator thresholds at 1.1 with the flag used for Less; 1.1 lies above the
			// 0 to 1 range kept for thresholds, so this side adds no limit to the AND.
			if (thresholdOperator == null)
			{
				return image.CreateThresholdedImage(1.1, true);
			}

			// Strict operators pass the threshold unchanged; the flag is true for Less and false
			// for Greater.
			if (thresholdOperator == ComparisonSizeLimitedOperator.Less)
			{
				return image.CreateThresholdedImage(threshold, true);
			}

			if (thresholdOperator == ComparisonSizeLimitedOperator.Greater)
			{
				return image.CreateThresholdedImage(threshold, false);
			}

			// Inclusive operators shift the threshold by one pixel level. For 1-byte elements,
			// bits is 8 and max is 255, so a threshold of 0.5 gives 127.5. LessEqual then uses
			// 128.5 / 255 ≈ 0.504 and GreatEqual uses 126.5 / 255 ≈ 0.496, which widens each
			// strict test by one level.
			var bits = image.ElemSize1 * 8;
			var max = (int)Math.Pow(2, bits) - 1;
			var dividendThreshold = threshold * max;

			if (thresholdOperator == ComparisonSizeLimitedOperator.LessEqual)
			{
				threshold = (dividendThreshold + 1) / max;

				return image.CreateThresholdedImage(threshold, true);
			}

			if (thresholdOperator == ComparisonSizeLimitedOperator.GreatEqual)
			{
				threshold = (dividendThreshold - 1) / max;

				return image.CreateThresholdedImage(threshold, false);
			}

			// Reached only by an operator value outside the four cases handled above.
			throw new NotSupportedException();
		}

		#endregion

		#region Fields

		/// <summary>
		/// 下限閾値を格納するフィールド。
		/// </summary>
		[DataMember(Name = "lowerThreshold")]
		private double _LowerThreshold = 0.5;

		/// <summary>
		/// 下限閾値の演算子を格納するフィールド。
		/// </summary>
		[DataMember(Name = "lowerThresholdOperator")]
		private ComparisonSizeLimitedOperator? _LowerThresholdOperator = ComparisonSizeLimitedOperator.Greater;

		/// <summary>
		/// 上限閾値を格納するフィールド。
		/// </summary>
		[DataMember(Name = "upperThreshold")]
		private double _UpperThreshold = 1;

		/// <summary>
		/// 上限閾値の演算子を格納するフィールド。
		/// </summary>
		[DataMember(Name = "upperThresholdOperator")]
		private ComparisonSizeLimitedOperator? _UpperThresholdOperator;

		#endregion
	}
}
