/*
 * Base task result shared by task outputs: name, parent and child task links, task type, timing,
 * and an optional inspection output. Subclasses set TaskType in their constructors because its
 * setter is protected. Revaluate rebuilds InspectionOutput by passing this output back to the
 * stored inspector.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(TaskInspectionOutput))]
    public class TaskOutput : ITaskOutput
    {
        public const string NameAttr = "name";
        public const string TaskTypeAttr = "taskType"; // JSON attribute name
        public const string InspectionOutputAttr = "inspectionOutput";




        [DataMember(Name = "name")]
        public string Name { get; set; }

        [DataMember(Name = "parentTaskName")]
        public string ParentTaskName { get; set; }

        /// <summary>
        /// Stays null unless assigned; there is no default empty sequence.
        /// </summary>
        [DataMember(Name = "childTaskNames")]
        public IEnumerable<string> ChildTaskNames { get; set; }

        [DataMember(Name = "taskType")]
        public TaskType TaskType { get; protected set; }

        [DataMember(Name = "inspectionOutput")]
        public ITaskInspectionOutput InspectionOutput {
            get;
            set;
        }

        [DataMember(Name = "startTime")]
        public DateTime StartTime { get; set; }

        [DataMember(Name = "endTime")]
        public DateTime EndTime { get; set; }

        public TaskOutput()
        {

        }

        public TaskOutput(TaskType taskType)
        {
            TaskType = taskType;
        }

        public void Revaluate()
        {
            // Does nothing when there is no inspection output or no inspector; otherwise the
            // inspector's Evaluate result replaces the whole InspectionOutput.
            if(InspectionOutput?.TaskInspector != null)
            {
                InspectionOutput = InspectionOutput.TaskInspector.Evaluate(this);
            }
        }
    }





}
