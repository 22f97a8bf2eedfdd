/*
 * Bounding box with an attached text string, serialized as "text" alongside the base box data.
 */
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [DataContract]
    public class TextBoundingBox : BoundingBox, ITextBoundingBox
    {
        private string _Text;
        [DataMember(Name = "text")]
        public string Text { get => _Text; set => _Text = value; }
    }
}
