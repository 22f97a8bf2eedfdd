using System;

namespace Belsarel.VI.App.Common.RuleBase.LuminanceClassification;

[Serializable]
[System.Runtime.Serialization.DataContract]
public class InputLuminanceClassificationParameter
    : LuminanceClassificationParameter
{
    /// <summary>
    /// Defaults are Input and 0, but DataContract deserialization never runs this
    /// constructor.
    /// </summary>
    public InputLuminanceClassificationParameter()
        : base(global::Belsarel.VI.Core.Prediction.Image.RuleBase.LuminanceClassification.LuminanceClassificationMethod.Input, 0)
    {
    }
}
