using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    /// <summary>
    /// Alignment condition result with the number of regions whose angle passed.
    /// </summary>
    [DataContract]
    public class AlignmentInspectionItemConditionOutput : TaskInspectionItemConditionOutput
    {
        [DataMember(Name = "count")]
        public int Count { get; set; }
    }
}
