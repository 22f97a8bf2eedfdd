/*
 * Concrete segmentation condition output with no members of its own; all its data comes from the
 * base class.
 */
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [DataContract]
    [KnownType(typeof(Data.Blob))]
    public class SegmentationInspectionItemConditionOutput : SegmentationInspectionItemConditionOutputBase
    {
    }
}
