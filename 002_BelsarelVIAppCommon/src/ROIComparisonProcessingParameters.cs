/*
 * Processing parameters for the ROI comparison task. They hold only the task type, which the
 * constructor sets to ROIComparison and which is serialized as taskType.
 */
using Belsarel.VI.Core.Data;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common
{
    [DataContract]
    public class ROIComparisonProcessingParameters : IProcessingParameters
    {
        private TaskType _TaskType;

        [DataMember(Name = "taskType")]
        public TaskType TaskType { get => _TaskType; private set => _TaskType = value; }

        public ROIComparisonProcessingParameters()
        {
            TaskType = Common.TaskType.ROIComparison;
        }
    }   
}
