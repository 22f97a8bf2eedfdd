/*
 * Processing parameters for the alignment task: the constructor fixes TaskType to Alignment, and
 * DataContract serialization writes it under the name "taskType".
 */
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common
{
    [DataContract]
    public class AlignmentProcessingParameters : IProcessingParameters
    {
        [DataMember(Name = "taskType")]
        public TaskType TaskType { get; private set; }

        public AlignmentProcessingParameters()
        {
            TaskType = TaskType.Alignment;
        }
    }
}
