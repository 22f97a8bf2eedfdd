/*
 * Serializable parameter set for shape extraction that carries only its task type. The constructor
 * fixes that type to ShapeExtraction, and the private setter keeps outside code from changing it.
 */
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common
{
    [DataContract]
    public class ShapeExtractionProcessingParameters : IProcessingParameters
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

        public ShapeExtractionProcessingParameters()
        {
            TaskType = TaskType.ShapeExtraction;
        }

        #endregion

        #region Private fields

        private TaskType taskType;

        #endregion
    }
}
