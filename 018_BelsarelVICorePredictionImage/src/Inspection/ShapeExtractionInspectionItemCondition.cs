/*
 * Judges a shape-extraction task by pooling the blobs and contour outputs of all its regions and
 * keeping the pairs whose blob passes the inherited size filters. It then applies the count rule,
 * with the total-area rule as a fallback. Blobs keep the coordinates the task output gives them,
 * and nothing is thresholded or transformed here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.Output;

namespace Belsarel.VI.Core.Prediction.Image.Inspection
{
	/// <summary>
	/// 形状抽出を対象とした検査条件を表します。
	/// </summary>
	[DataContract]
	public class ShapeExtractionInspectionItemCondition : SegmentationInspectionItemConditionBase
	{
		#region Methods

		public override ITaskInspectionItemConditionOutput Evaluate(ITaskOutput taskOutput)
		{
			if (taskOutput == null)
				throw new ArgumentNullException(nameof(taskOutput));

			if (taskOutput is not ShapeExtractionTaskOutput output)
				throw new InvalidOperationException(nameof(taskOutput));

			// Blob i and contour output i form one shape, so both lists are filled region by
			// region in the same order.
			var correctBlobs = new List<IBlob>();
			var contourOutputs = new List<ContourOutput>();

			foreach (var region in output.Regions)
			{
				correctBlobs.AddRange(region.Blobs);
				contourOutputs.AddRange(region.ContourOutputs);
			}

			var conditionOutput = new ShapeExtractionInspectionItemConditionOutput { Id = this.Id, Blobs = correctBlobs, ContourOutputs = contourOutputs };

			var correctFigures = new List<IBlob>();
			var correctChainOutputs = new List<ContourOutput>();

			// Zip pairs the lists by position and stops at the shorter one, so unmatched extras
			// are dropped; a blob that fails any active filter drops its contour output as well.
			foreach (var (blob, chainOutput) in correctBlobs.Zip(contourOutputs, (a, b) => (a, b)))
			{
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

				correctFigures.Add(blob);
				correctChainOutputs.Add(chainOutput);
			}

			// The output first held every pooled shape; these assignments swap in the filtered
			// lists that the count and total-area rules read.
			conditionOutput.Blobs = correctFigures;
			conditionOutput.ContourOutputs = correctChainOutputs;

			if (this.CountOperator != null)
			{
				conditionOutput.Result = this.CountOperator.Value.Evaluate(conditionOutput.Count, this.Count);
			}

			// As in the segmentation condition, a passing count returns at once, and only a
			// failing one falls back to the total-area rule.
			if (conditionOutput.Result)
			{
				return conditionOutput;
			}

			if (this.TotalAreaOperator == null)
			{
				return conditionOutput;
			}

			var value = conditionOutput.Blobs.Sum(x => x.Area);
			conditionOutput.Result = this.TotalAreaOperator.Value.Evaluate(value, this.TotalArea);

			return conditionOutput;
		}

		#endregion
	}
}
