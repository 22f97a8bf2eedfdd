using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    /// <summary>
    /// Classification condition result with the number of regions whose best class matched.
    /// </summary>
    [DataContract]
    public class ClassificationInspectionItemConditionOutput : TaskInspectionItemConditionOutput
    {
        [DataMember(Name = "count")]
        public int Count { get; set; }
    }
}
