using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Diagnosis;
using Belsarel.VI.Core.Prediction.Image.Output;
using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Inspection
{
	/// <summary>
	/// 작업 반환 판정 항목을 나타냅니다.
	/// </summary>
	[DataContract]
	[KnownType(typeof(TaskInspectionItemCondition))]
	[KnownType(typeof(SegmentationInspectionItemCondition))]
	[KnownType(typeof(ClassificationInspectionItemCondition))]
	[KnownType(typeof(ShapeExtractionInspectionItemCondition))]
	[KnownType(typeof(ScriptInspectionItemCondition))]
	[KnownType(typeof(TextDetectionInspectionItemCondition))]
	[KnownType(typeof(AlignmentInspectionItemCondition))]
	[KnownType(typeof(BarcodeReaderInspectionItemCondition))]
	[KnownType(typeof(ROIComparisonInspectionItemCondition))]
	public class TaskInspectionItem : ITaskInspectionItem
	{
		#region ITaskInspectionItem 멤버

		/// <summary>
		/// 판정 항목 식별자를 가져오거나 설정합니다. 양의 정수를 가질 수 있습니다.
		/// </summary>
		[DataMember(Name = "id")]
		public int Id { get; set; }

		/// <summary>
		/// 판정 항목 활성 여부를 가져오거나 설정합니다. true면 활성입니다.
		/// </summary>
		[DataMember(Name = "isEnabled")]
		public bool IsEnabled { get; set; } = true;

		[DataMember(Name = "matchedValue")]
		private string _MatchedValue;

		private static string s_MatchedValue;

		/// <summary>
		/// 판정 조건을 충족할 때 선언하는 반환값을 가져오거나 설정합니다.
		/// </summary>
		public string MatchedValue
		{
			// A null matched value falls back to the static default at read time and is cached, so
			// a deserialized item without the field picks up the current default.
			get => _MatchedValue ?? (_MatchedValue = s_MatchedValue);
			set => _MatchedValue = value;
		}

		[DataMember(Name = "conditions")]
		private System.Collections.Generic.List<ITaskInspectionItemCondition> InnerConditions = new System.Collections.Generic.List<ITaskInspectionItemCondition>();

		/// <summary>
		/// 하나 이상의 판정 조건을 가져옵니다.
		/// </summary>
		public System.Collections.Generic.IReadOnlyList<ITaskInspectionItemCondition> Conditions => InnerConditions;

		/// <summary>
		/// 정적 생성자보다 먼저 실행할 수 있는 초기화기를 수행합니다.
		/// </summary>
		/// <param name="defaultMatchedValue">판정 항목의 기본 선언 반환값입니다.</param>
		public static void Initialize(string defaultMatchedValue)
		{
			// Items created before this call keep a null matched value until first read, when the
			// default is then taken.
			s_MatchedValue = defaultMatchedValue;
		}

		/// <summary>
		/// 판정 항목 생성자입니다.
		/// 판정 항목을 초기화하고 기본 반환값을 미리 선언합니다.
		/// </summary>
		public TaskInspectionItem()
		{
			// The constructor is not run by DataContract deserialization, hence the lazy fallback
			// in the getter.
			MatchedValue = s_MatchedValue;
		}

		/// <summary>
		/// 작업 출력 매개 변수를 평가하여 작업 반환 판정 항목의 결과를 도출합니다.
		/// </summary>
		/// <remarks>
		/// 논리 연산 순서에 따라 개별 판정 조건 결과를 통합합니다.
		/// </remarks>
		/// <param name="taskOutput">작업 출력 매개 변수입니다. null이 아니어야 합니다.</param>
		/// <param name="defaultResult">참조한 기본 판정 결과입니다.</param>
		/// <returns>본 판정 항목의 결과를 나타내는 <see cref="ITaskInspectionItemOutput"/> 객체입니다.
		/// <see cref="ITaskInspectionItemOutput.Id"/> 속성은 본 판정 항목의 판정 항목 식별자와 항상 같습니다.
		/// 판정 항목이 활성화되지 않았으면 null을 반환합니다.</returns>
		public virtual ITaskInspectionItemOutput Evaluate(ITaskOutput taskOutput, string defaultResult)
		{
			if (taskOutput == null)
			{
				throw new ArgumentNullException(nameof(taskOutput));
			}

			if (!IsEnabled)
			{
				return null;
			}

			TaskInspectionItemOutput result = new TaskInspectionItemOutput();
			result.Id = Id;
			bool isLastMatched = false;
			System.Collections.Generic.List<bool> logicalMatchedClauses = new System.Collections.Generic.List<bool>();
			System.Collections.Generic.List<ITaskInspectionItemConditionOutput> conditionOutputs = new System.Collections.Generic.List<ITaskInspectionItemConditionOutput>();

			string evaluateID = Profiler.GenerateID(nameof(TaskInspectionItem), null);
			Profiler.Start(evaluateID);

			foreach (var condition in Conditions)
			{
				var output = condition.Evaluate(taskOutput);
				conditionOutputs.Add(output);
			}
			Profiler.End(evaluateID);

			// Segmentation merging runs only when the first output is segmentation-based; later
			// outputs that are not are left out of the merge.
			if (conditionOutputs.Any() && conditionOutputs[0] is SegmentationInspectionItemConditionOutputBase)
			{
				var conditionOutputsSeg = conditionOutputs.OfType<SegmentationInspectionItemConditionOutputBase>().ToList();
				var conditionOutputsSegTrees = new System.Collections.Generic.List<System.Collections.Generic.List<SegmentationInspectionItemConditionOutputBase>>() { new System.Collections.Generic.List<SegmentationInspectionItemConditionOutputBase>() };
				int currentClauseIndex = 0;
				foreach (var conditionOutput in conditionOutputsSeg)
				{
					// A condition whose operator is And closes the current group, so each group
					// holds the conditions up to and including the next And. For example,
					// operators Or, And, Or, Undefined give groups [1,2] and [3,4].
					var condition = Conditions.FirstOrDefault(x => x.Id == conditionOutput.Id) as SegmentationInspectionItemCondition;
					conditionOutputsSegTrees[currentClauseIndex].Add(conditionOutput);
					if (condition != null && condition.LogicalOperator == LogicalOperator.And)
					{
						conditionOutputsSegTrees.Add(new System.Collections.Generic.List<SegmentationInspectionItemConditionOutputBase>());
						currentClauseIndex++;
					}
				}

				// An And on the last condition leaves an empty trailing group, which is dropped
				// here.
				if (!conditionOutputsSegTrees.Last().Any())
				{
					conditionOutputsSegTrees.Remove(conditionOutputsSegTrees.Last());
				}

				foreach (var conditionOutputsSegTree in conditionOutputsSegTrees)
				{
					// This rewrites Result and TotalResult on the segmentation outputs before the
					// loop below reads them, so the merge must stay ahead of the logic pass.
					EvaluateGroup(conditionOutputsSegTree);
				}
			}

			foreach (var conditionOutput in conditionOutputs)
			{
				var condition = Conditions.FirstOrDefault(x => x.Id == conditionOutput.Id);
				var conditionOutputSegmentationBase = conditionOutput as SegmentationInspectionItemConditionOutputBase;
				if (conditionOutputSegmentationBase != null)
				{
					logicalMatchedClauses.Add(conditionOutputSegmentationBase.Result);
				}
				else
				{
					logicalMatchedClauses.Add(conditionOutput.Result);
				}

				if (condition.LogicalOperator != LogicalOperator.Undefined)
				{
					// Results gather until a condition with a defined operator, then all gathered
					// results are ANDed and combined with the running value. The first combine
					// starts from false, so an And on the first condition always yields false.
					isLastMatched = condition.LogicalOperator.Evaluate(isLastMatched, !logicalMatchedClauses.Any(x => x == false));
					logicalMatchedClauses.Clear();
				}
			}

			// Results after the last defined operator are ANDed into the running value; if no
			// operator was defined, they alone decide. With no conditions the verdict stays false
			// and the default is returned.
			if (logicalMatchedClauses.Any())
			{
				isLastMatched = (logicalMatchedClauses.Count == conditionOutputs.Count ? LogicalOperator.Or : LogicalOperator.And).Evaluate(isLastMatched, !logicalMatchedClauses.Any(x => x == false));
			}

			result.ConditionOutputs = conditionOutputs;

			if (isLastMatched)
			{
				// 판정 항목이 판정 항목 인스턴스의 MatchedValue로 판정 결과를 대체
				result.Result = MatchedValue;
			}
			else
			{
				result.Result = defaultResult;
			}
			return result;
		}

		private void EvaluateGroup(System.Collections.Generic.IReadOnlyList<SegmentationInspectionItemConditionOutputBase> outputs)
		{
			if (outputs.Count == 1)
			{
				// A single condition keeps its own blobs and result unchanged; no count or
				// total-area test is applied.
				outputs[0].TotalConditionBlobs = outputs[0].Blobs;
				outputs[0].TotalResult = outputs[0].Result;
				if (outputs[0] is ShapeExtractionInspectionItemConditionOutput shapeExtractionOutput)
				{
					shapeExtractionOutput.TotalConditionContourOutputs = shapeExtractionOutput.ContourOutputs;
				}
				return;
			}
			else
			{
				// Totals start as the union of every condition's blobs and contours in the group,
				// then shrink per condition.
				var totalBlobs = new System.Collections.Generic.List<IBlob>();
				var totalContourOutputs = new System.Collections.Generic.List<ContourOutput>();
				foreach (var output in outputs)
				{
					totalBlobs.AddRange(output.Blobs);
					if (output is ShapeExtractionInspectionItemConditionOutput shapeExtractionOutput)
					{
						totalContourOutputs.AddRange(shapeExtractionOutput.ContourOutputs);
					}
				}

				SegmentationInspectionItemConditionBase prevCondition = null;

				foreach (var output in outputs)
				{
					var condition = Conditions.FirstOrDefault(x => x.Id == output.Id) as SegmentationInspectionItemConditionBase;
					// Each condition filters the whole running total, so area, width and height
					// limits of all conditions in the group apply cumulatively.
					var prevTotalBlobs = totalBlobs;
					totalBlobs = IntersectIfAnd(totalBlobs, prevCondition, condition, output.Blobs) as System.Collections.Generic.List<IBlob>;
					if (output is ShapeExtractionInspectionItemConditionOutput shapeExtractionOutput)
					{
						totalContourOutputs = IntersectContourIfAnd(prevTotalBlobs, totalContourOutputs, prevCondition, condition, shapeExtractionOutput.ContourOutputs) as System.Collections.Generic.List<ContourOutput>;
					}

					prevCondition = condition;
				}

				{
					foreach (var output in outputs)
					{
						var condition = Conditions.FirstOrDefault(x => x.Id == output.Id) as SegmentationInspectionItemConditionBase;
						if (condition == null)
						{
							continue;
						}

						output.TotalConditionBlobs = totalBlobs;
						if (output is ShapeExtractionInspectionItemConditionOutput shapeExtractionOutput)
						{
							shapeExtractionOutput.TotalConditionContourOutputs = totalContourOutputs;
						}

						if (condition.CountOperator.HasValue)
						{
							// Count tests the merged blob total, not this condition's own blobs.
							output.TotalResult = condition.CountOperator.Value.Evaluate(output.TotalConditionBlobs.Count, condition.Count);
							if (condition.TotalAreaOperator.HasValue == false)
							{
								output.Result = output.TotalResult;
							}
						}

						if (condition.TotalAreaOperator.HasValue)
						{
							int totalBlobsArea = totalBlobs.Sum(x => x.Area);
							bool evaluation = condition.TotalAreaOperator.Value.Evaluate(totalBlobsArea, condition.TotalArea);
							if (condition.CountOperator.HasValue == false)
							{
								output.TotalResult = evaluation;
							}
							else
							{
								// When both count and total area are set, either one passing makes
								// the result true.
								output.TotalResult = output.TotalResult || evaluation;
							}
						}

						// Every output in the group gets the same merged blob list; only the
						// result differs per condition.
						output.Result = output.TotalResult;
					}
				}
			}
		}

		private static System.Collections.Generic.IReadOnlyList<IBlob> IntersectIfAnd(System.Collections.Generic.IReadOnlyList<IBlob> prevTotalBlobs, SegmentationInspectionItemConditionBase prevCondition, SegmentationInspectionItemConditionBase condition, System.Collections.Generic.IReadOnlyCollection<IBlob> localBlobs)
		{
			// A fresh copy is filtered so the caller's list is never modified.
			var prevTotalBlobsFiltered = new System.Collections.Generic.List<IBlob>(prevTotalBlobs);
			if (condition.AreaOperator.HasValue)
			{
				prevTotalBlobsFiltered = prevTotalBlobsFiltered.Where(x => condition.AreaOperator.Value.Evaluate(x.Area, condition.Area)).ToList();
			}
			if (condition.WidthOperator.HasValue)
			{
				prevTotalBlobsFiltered = prevTotalBlobsFiltered.Where(x => condition.WidthOperator.Value.Evaluate(x.Width, condition.Width)).ToList();
			}
			if (condition.HeightOperator.HasValue)
			{
				prevTotalBlobsFiltered = prevTotalBlobsFiltered.Where(x => condition.HeightOperator.Value.Evaluate(x.Height, condition.Height)).ToList();
			}

			// The first condition only filters; duplicate removal starts from the second
			// condition.
			if (prevCondition == null)
			{
				return prevTotalBlobsFiltered;
			}

			foreach (var localBlob in localBlobs)
			{
				// For each local blob equal to more than one entry in the total, only the first
				// copy is kept.
				var coincident = prevTotalBlobsFiltered.Where(x => x.Equals(localBlob)).ToList();
				if (coincident.Count >= 2)
				{
					foreach (var blob in coincident.Skip(1))
					{
						prevTotalBlobsFiltered.Remove(blob);
					}
				}
			}

			return prevTotalBlobsFiltered;
		}

		private static System.Collections.Generic.IReadOnlyList<ContourOutput> IntersectContourIfAnd(System.Collections.Generic.IReadOnlyList<IBlob> prevTotalBlobs, System.Collections.Generic.IReadOnlyList<ContourOutput> prevTotalContourOutputs, SegmentationInspectionItemConditionBase prevCondition, SegmentationInspectionItemConditionBase condition, System.Collections.Generic.IReadOnlyCollection<ContourOutput> localContourOutputs)
		{
			var prevTotalContourOutputsFiltered = new System.Collections.Generic.List<ContourOutput>();
			// Contours pair with blobs by position, so both lists must stay in the same order; Zip
			// stops at the shorter list. The blobs passed here are the totals before this
			// condition's filter, so they pair by index with the contour list.
			foreach (var (blob, contourOutput) in prevTotalBlobs.Zip(prevTotalContourOutputs, (blob, contourOutput) => (blob, contourOutput)))
			{
				if (condition.AreaOperator.HasValue)
				{
					if (condition.AreaOperator.Value.Evaluate(blob.Area, condition.Area) == false)
					{
						continue;
					}
				}
				if (condition.WidthOperator.HasValue)
				{
					if (condition.WidthOperator.Value.Evaluate(blob.Width, condition.Width) == false)
					{
						continue;
					}
				}
				if (condition.HeightOperator.HasValue)
				{
					if (condition.HeightOperator.Value.Evaluate(blob.Height, condition.Height) == false)
					{
						continue;
					}
				}

				prevTotalContourOutputsFiltered.Add(contourOutput);
			}

			if (prevCondition == null)
			{
				return prevTotalContourOutputsFiltered;
			}

			foreach (var localContourOutput in localContourOutputs)
			{
				// As with blobs, repeated equal contours are reduced to their first copy.
				var coincident = prevTotalContourOutputsFiltered.Where(x => x.Equals(localContourOutput)).ToList();
				if (coincident.Count >= 2)
				{
					foreach (var contourOutput in coincident.Skip(1))
					{
						prevTotalContourOutputsFiltered.Remove(contourOutput);
					}
				}
			}

			return prevTotalContourOutputsFiltered;
		}

		/// <summary>
		/// 일련번호를 따라서 판정 조건을 추가합니다. null은 불가능합니다.
		/// </summary>
		/// <param name="condition">추가할 판정 조건을 지정합니다.</param>
		public void AppendCondition(ITaskInspectionItemCondition condition)
		{
			if (condition == null)
			{
				throw new ArgumentNullException(nameof(condition));
			}

			// The smallest unused positive Id is taken, so Ids freed by removal are reused. For
			// example, with Ids 1 and 3 the new condition gets 2.
			for (int i = 1; i < int.MaxValue; ++i)
			{
				if (InnerConditions.Any(x => x.Id == i) == false)
				{
					condition.Id = i;
					InnerConditions.Add(condition);
					return;
				}
			}

			// Reached only if every positive Id below int.MaxValue is in use.
			throw new NotSupportedException();
		}

		/// <summary>
		/// 판정 조건을 제거합니다. null은 불가능합니다.
		/// </summary>
		/// <param name="condition">제거할 판정 조건을 지정합니다.</param>
		public void RemoveCondition(ITaskInspectionItemCondition condition)
		{
			if (condition == null)
			{
				throw new ArgumentNullException(nameof(condition));
			}

			// Removing a condition that is not in the list does nothing. Its Id is free for the
			// next append.
			if (InnerConditions.Contains(condition))
			{
				InnerConditions.Remove(condition);
			}
		}

		/// <summary>
		/// 판정 조건의 순서를 위로 올립니다. null은 불가능합니다.
		/// </summary>
		/// <param name="condition">순서를 올릴 판정 조건을 지정합니다.</param>
		public void UpCondition(ITaskInspectionItemCondition condition)
		{
			if (condition == null)
			{
				throw new ArgumentNullException(nameof(condition));
			}

			var index = InnerConditions.IndexOf(condition);
			// The first item or an item not in the list stays where it is.
			if (index <= 0)
			{
				return;
			}

			InnerConditions.Remove(condition);
			InnerConditions.Insert(index - 1, condition);
		}

		/// <summary>
		/// 판정 조건의 순서를 아래로 내립니다. null은 불가능합니다.
		/// </summary>
		/// <param name="condition">순서를 내릴 판정 조건을 지정합니다.</param>
		public void DownCondition(ITaskInspectionItemCondition condition)
		{
			if (condition == null)
			{
				throw new ArgumentNullException(nameof(condition));
			}

			var index = InnerConditions.IndexOf(condition);
			// The last item or an item not in the list stays where it is.
			if (index < 0 || index >= InnerConditions.Count - 1)
			{
				return;
			}

			InnerConditions.Remove(condition);
			InnerConditions.Insert(index + 1, condition);
		}

		#endregion
	}
}
