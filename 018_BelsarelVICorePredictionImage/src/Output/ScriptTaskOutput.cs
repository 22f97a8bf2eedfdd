/*
 * Script task output that fixes the task type to Script and takes its inspection output from the
 * constructor argument.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Serialization;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [Serializable]
    [DataContract]
    public class ScriptTaskOutput : TaskOutput, IScriptTaskOutput
    {
        /// <summary>
        /// The inspection output is stored as given, including null.
        /// </summary>
        public ScriptTaskOutput(ITaskInspectionOutput taskInspectionOutput)
        {
            TaskType = Output.TaskType.Script;
            InspectionOutput = taskInspectionOutput;
        }
    }
}
