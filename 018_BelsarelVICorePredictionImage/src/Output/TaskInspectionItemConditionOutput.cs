/*
 * Base inspection condition result: a serialized condition id and its boolean result.
 */
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [DataContract]
    public class TaskInspectionItemConditionOutput : ITaskInspectionItemConditionOutput
    {
        [DataMember(Name = "id")]
        public int Id { get; set; }

        [DataMember(Name = "result")]
        public bool Result { get; set; }
    }
}
