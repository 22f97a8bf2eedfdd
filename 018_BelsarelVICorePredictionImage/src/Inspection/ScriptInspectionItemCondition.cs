/*
 * Passes a script task's result through as this condition's output instead of evaluating anything
 * itself. Evaluate reads the first condition output of the first item output inside the
 * ScriptTaskOutput's InspectionOutput. When that entry is a ScriptInspectionItemConditionOutput,
 * Evaluate copies its result, blob, point-pair and line-pair dictionaries, script values and file
 * name prefix into a new output. The new output is stamped with this condition's Id.
 */
using Belsarel.VI.Core.Prediction.Image.Output;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Inspection
{
    /// <summary>
    /// スクリプト検査項目条件クラス
    /// </summary>
    [DataContract]
    public class ScriptInspectionItemCondition : TaskInspectionItemCondition
    {
        /// <summary>
        /// 推論処理結果に従って、条件をスクリプト評価します
        /// </summary>
        /// <param name="taskOutput">推論処理結果です</param>
        /// <returns>推論検査条件処理結果です</returns>
        public override ITaskInspectionItemConditionOutput Evaluate(ITaskOutput taskOutput)
        {
            if (taskOutput == null)
            {
                throw new System.ArgumentNullException(nameof(taskOutput));
            }
            if (!(taskOutput is ScriptTaskOutput scriptTaskOutput))
            {
                throw new System.InvalidOperationException($"Type of {nameof(taskOutput)} is invalid.");
            }

            // These are the values the new output receives when the first entry is not a script
            // condition output: Result false, and every collection and the prefix null.
            var isMatch = false;
            System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Data.IBlob>> blobsDictionary = null;
            System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Data.PointPair>> pointPairsDictionary = null;
            System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Data.LinePair>> linePairsDictionary = null;
            System.Collections.Generic.List<double> Values = null;
            string contentsFileNamePrefix = null;
            // Only index 0 of ItemOutputs and of its ConditionOutputs is read. Both must hold at
            // least one entry, and any further entries are ignored.
            if (scriptTaskOutput.InspectionOutput.ItemOutputs[0].ConditionOutputs[0]
                    is ScriptInspectionItemConditionOutput scriptInspectionItemConditionOutput)
            {
                isMatch = scriptInspectionItemConditionOutput.Result;
                blobsDictionary = scriptInspectionItemConditionOutput.BlobsDictionary;
                Values = scriptInspectionItemConditionOutput.ScriptIOOutput;
                pointPairsDictionary = scriptInspectionItemConditionOutput.PointPairsDictionary;
                linePairsDictionary = scriptInspectionItemConditionOutput.LinePairsDictionary;
                contentsFileNamePrefix = scriptInspectionItemConditionOutput.FileNamePrefix;
            }
            // A new output is built so that the returned object carries this condition's Id rather
            // than the source entry's.
            var outputScriptInspectionItem = new ScriptInspectionItemConditionOutput(
                isMatch,
                blobsDictionary,
                Values,
                pointPairsDictionary,
                linePairsDictionary,
                contentsFileNamePrefix)
            {
                Id = Id
            };
            return outputScriptInspectionItem;
        }
    }
}
