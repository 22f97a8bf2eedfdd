using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// Serialized settings for a text-detection task; it carries only its task type, like the
    /// other rule-free processing parameters.
    /// </summary>
    [DataContract]
    public class TextDetectionProcessingParameters : IProcessingParameters
    {
        #region Public properties

        [DataMember(Name = "taskType")]
        public TaskType TaskType
        {
            get { return taskType; }
            private set { taskType = value; }
        }

        #endregion

        #region Constructors

        public TextDetectionProcessingParameters()
        {
            TaskType = TaskType.TextDetection;
        }

        #endregion

        #region Private fields

        private TaskType taskType;

        #endregion
    }
}
