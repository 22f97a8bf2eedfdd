using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    /// <summary>
    /// Result for one class; the base of the per-class outputs.
    /// </summary>
    [Serializable]
    [DataContract]
    public class ClassOutput : IClassOutput
    {
        [DataMember(Name = "className")]
        public string ClassName { get; set; }
    }
}
