/*
 * Inspection result for a task: the inspector, a total result string and per-item outputs. The
 * inspector is serialized with the result, so TaskOutput.Revaluate can call it again after
 * deserialization. The known types cover the two inspector classes and the item output class.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Prediction.Image.Inspection;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [DataContract]
    [KnownType(typeof(TaskInspector))]
    [KnownType(typeof(TaskInspectionItemOutput))]
    [KnownType(typeof(ScriptTaskInspector))]
    public class TaskInspectionOutput : ITaskInspectionOutput
    {
        /// <summary>
        /// Matches the DataMember name used on TotalResult.
        /// </summary>
        public const string TotalResultAttr = "totalResult";

        private ITaskInspector _TaskInspector;
        [DataMember(Name = "taskInspector")]
        public ITaskInspector TaskInspector { get => _TaskInspector; set => _TaskInspector = value; }

        private string _TotalResult;
        [DataMember(Name = "totalResult")]
        public string TotalResult { get => _TotalResult; set => _TotalResult = value; }

        [DataMember(Name = "itemOutputs")]
        private List<ITaskInspectionItemOutput> _ItemOutputs;
        
        public IReadOnlyList<ITaskInspectionItemOutput> ItemOutputs { 
            get => _ItemOutputs;
            set => _ItemOutputs = value?.ToList();
        }
    }
}
