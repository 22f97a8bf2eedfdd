/*
 * Judges one inspection task, either by running a script or by reusing a result the task output
 * already carries, and wraps that judgement as a single-item inspection output. Evaluate
 * dispatches on the runtime type of the task output. The script path builds a parameter object of
 * ScriptParameterType, runs Script on it, and maps the bool it returns to the first item's matched
 * value or to DefaultResult. The static Initialize sets the default result shared by all
 * instances. Items always yields at least one item, and the interface offers no way to edit it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;
using Belsarel.VI.Core.Prediction.Image.Output;

using Microsoft.CodeAnalysis.Scripting;

namespace Belsarel.VI.Core.Prediction.Image.Inspection
{
	/// <summary>
	/// スクリプト検査器を表します。
	/// </summary>
	[Serializable]
	[DataContract]
	// NOTE: マルチキャスト用
	[KnownType(typeof(TaskInspectionItem))]
	[KnownType(typeof(AlignmentTaskInspectionItem))]
	public class ScriptTaskInspector : ITaskInspector
	{
		#region Constructors

		/// <summary>
		/// 新しいインスタンスを初期化します。
		/// </summary>
		public ScriptTaskInspector()
		{
			this.DefaultResult = InnerDefaultResult;
		}

		#endregion

		#region Operators

		/// <summary>
		/// 初期化処理を実行します。
		/// </summary>
		/// <param name="defaultResult">デフォルトの判定結果を格納した文字列。</param>
		/// <param name="defaultMatchedResult">デフォルトの一致結果を格納した文字列。</param>
		public static void Initialize(string defaultResult, string defaultMatchedResult)
		{
			// Stored statically, so an instance whose DefaultResult is still null picks up the
			// latest value passed here on its next read.
			InnerDefaultResult = defaultResult;

			// This class never keeps the second string itself; it goes only to TaskInspectionItem.
			TaskInspectionItem.Initialize(defaultMatchedResult);
		}

		#endregion

		#region ITaskInspector メンバ

		/// <summary>
		/// 有効であるかを取得または設定します。
		/// </summary>
		[DataMember(Name = "isEnabled")]
		public bool? IsEnabled { get; set; }

		/// <summary>
		/// デフォルトの判定結果を取得または設定します。
		/// </summary>
		[DataMember(Name = "defaultResult")]
		public string DefaultResult
		{
			// ??= copies the static fallback into the instance on the first read, so later
			// Initialize calls no longer change this instance.
			get => this._DefaultResult ??= InnerDefaultResult;
			set => this._DefaultResult = value;
		}

		/// <summary>
		/// 項目コレクションを取得します。
		/// </summary>
		public IReadOnlyList<ITaskInspectionItem> Items
		{
			get
			{
				if (InnerItems?.Any() ?? false)
				{
					return InnerItems;
				}

				// The serializer does not run field initializers, so a deserialized instance whose
				// data lacks items can reach this point with a null list.
				if (InnerItems == null)
				{
					InnerItems = new List<ITaskInspectionItem>();
				}

				// An empty list gets one default item with Id 1 and a single script condition, so
				// the Evaluate overloads can read Items[0]; this getter therefore modifies
				// InnerItems on first use.
				var item = new TaskInspectionItem { Id = 1 };
				item.AppendCondition(new ScriptInspectionItemCondition());
				InnerItems.Add(item);

				return InnerItems;
			}
		}

		/// <summary>
		/// 検査対象のタスク出力データを検査し、結果を取得します。
		/// </summary>
		/// <param name="taskOutput">検査対象のタスク出力データが格納されたコレクション。</param>
		/// <param name="filePath">出力先のファイルパス。</param>
		/// <returns>
		/// 検査結果。
		/// 検査結果の出力が必要ないタスクの場合は、nullを返します。
		/// </returns>
		/// <exception cref="ArgumentNullException"><paramref name="taskOutput"/>がnullです。</exception>
		public ITaskInspectionOutput Evaluate(ITaskOutput taskOutput, string filePath = null)
		{
			TaskInspectionItemOutput output;

			// Null matches none of the type patterns and falls to the default branch, as does any
			// other output type.
			switch (taskOutput)
			{
				case TaskOutputList taskOutputList:
					output = this.Evaluate(taskOutputList, filePath);
					break;
				// This call binds to the private Evaluate(ITaskOutput), because C# prefers the
				// overload that needs no default argument; binding to the public method would
				// recurse without end.
				case ScriptTaskOutput scriptTaskOutput:
					output = this.Evaluate(scriptTaskOutput);
					break;
				default: throw new ArgumentNullException();
			}

			// Null comes only from a script that returned null, and it means the task produces no
			// inspection output.
			if (output == null)
			{
				return null;
			}

			var itemOutputs = new List<ITaskInspectionItemOutput> { output };
			var totalResult = output.Result;

			return new TaskInspectionOutput
			{
				TotalResult = totalResult,
				ItemOutputs = itemOutputs,
				TaskInspector = this,
			};
		}

		/// <summary>
		/// 項目をコレクションの末尾に追加します。
		/// </summary>
		/// <param name="item">追加する項目。</param>
		public void AppendItem(ITaskInspectionItem item)
		{
			// The item list is fixed to what Items builds, so every edit method throws.
			throw new NotSupportedException();
		}

		/// <summary>
		/// 項目をコレクションから削除します。
		/// </summary>
		/// <param name="item">削除する項目。</param>
		public void RemoveItem(ITaskInspectionItem item)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// 指定した項目を一つ上に移動します。
		/// </summary>
		/// <param name="item">移動する項目。</param>
		public void UpItem(ITaskInspectionItem item)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// 指定した項目を一つ下に移動します。
		/// </summary>
		/// <param name="item">移動する項目。</param>
		public void DownItem(ITaskInspectionItem item)
		{
			throw new NotSupportedException();
		}

		#endregion

		#region Methods

		/// <summary>
		/// 検査対象のタスク出力データを検査し、結果を取得します。
		/// </summary>
		/// <param name="taskOutput">検査対象のタスク出力データが格納されたコレクション。</param>
		/// <param name="filePath">出力先のファイルパス。</param>
		/// <returns>検査結果。</returns>
		private TaskInspectionItemOutput Evaluate(TaskOutputList taskOutput, string filePath = null)
		{
			// The script fills this object with blobs, IO output, point and line pairs, and a file
			// name prefix; the condition output reads them back after the run.
			var scriptParameter = new ScriptParameterOutput();
			var args = new object[] { taskOutput, scriptParameter, filePath, };

			try
			{
				// ScriptParameterType needs a public constructor taking the list, the
				// ScriptParameterOutput and the file path in that order. Neither Script nor
				// ScriptParameterType is serialized, so both must be set again after
				// deserialization.
				var script = (IScriptParameter)Activator.CreateInstance(this.ScriptParameterType, args);

				var state = this.Script.RunAsync(script).Result;

				if (state.ReturnValue == null)
				{
					return null;
				}

				// A non-null return value that is not a bool fails this cast and lands in the
				// general catch below.
				var result = (bool)state.ReturnValue;
				var conditionOutput = new ScriptInspectionItemConditionOutput(result, scriptParameter.BlobsDictionary, scriptParameter.ScriptIOOutput, scriptParameter.PointPairsDictionary, scriptParameter.LinePairsDictionary, scriptParameter.FileNamePrefix) { Id = this.Items?[0]?.Conditions?[0]?.Id ?? default };
				var conditionOutputs = new List<ScriptInspectionItemConditionOutput> { conditionOutput };
				// Id is read before Result, so the Items access has already filled InnerItems when
				// Result takes the first item's MatchedValue on true or DefaultResult on false.
				return new TaskInspectionItemOutput
				{
					Id = this.Items?[0]?.Id ?? default,
					ConditionOutputs = conditionOutputs,
					Result = result ? InnerItems?.FirstOrDefault()?.MatchedValue : this.DefaultResult,
				};
			}
			catch (CompilationErrorException e)
			{
				// Both handlers only log, each with its own message, and rethrow with the original
				// stack, so the caller still receives the exception.
				LogManager.Logger.Error(nameof(ScriptTaskInspector) + ".Evaluate() : Failed to load script.\r\n", e);

				throw;
			}
			catch (Exception e)
			{
				LogManager.Logger.Error(nameof(ScriptTaskInspector) + ".Evaluate() : Error occurred during script execution.\r\n", e);

				throw;
			}
		}

		/// <summary>
		/// 検査対象のタスク出力データを検査し、結果を取得します。
		/// </summary>
		/// <param name="taskOutput">検査対象のタスク出力データが格納されたコレクション。</param>
		/// <returns>検査結果。</returns>
		private TaskInspectionItemOutput Evaluate(ITaskOutput taskOutput)
		{
			// Reuses the first condition result that an earlier inspection stored in the task
			// output; a null output, list or result throws ArgumentNullException.
			var result = taskOutput.InspectionOutput?.ItemOutputs?[0]?.ConditionOutputs?[0]?.Result ?? throw new ArgumentNullException(nameof(taskOutput));

			return new TaskInspectionItemOutput
			{
				Id = this.Items?[0]?.Id ?? default,
				ConditionOutputs = taskOutput.InspectionOutput?.ItemOutputs?[0]?.ConditionOutputs,
				Result = result ? InnerItems?.FirstOrDefault()?.MatchedValue : this.DefaultResult,
			};
		}

		#endregion

		#region Fields

		/// <summary>
		/// デフォルトの判定結果を格納した文字列。
		/// </summary>
		private static string InnerDefaultResult;

		/// <summary>
		/// デフォルトの判定結果を格納した文字列。
		/// </summary>
		private string _DefaultResult = InnerDefaultResult;

		/// <summary>
		/// 項目コレクション。
		/// </summary>
		[DataMember(Name = "items")]
		private List<ITaskInspectionItem> InnerItems = new();

		#endregion

		#region Properties

		/// <summary>
		/// スクリプトを取得または設定します。
		/// </summary>
		[IgnoreDataMember]
		public Script Script { get; set; }

		/// <summary>
		/// スクリプトパラメータの型を取得または設定します。
		/// </summary>
		[IgnoreDataMember]
		public Type ScriptParameterType { get; set; }

		#endregion
	}
}
