using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing;

/// <summary>
/// Parameters for a score-map processing step.
/// </summary>
[global::System.Serializable]
[global::System.Runtime.Serialization.DataContract]
public class InputScoreMapProcessingParameter : ScoreMapProcessingParameter
{
    /// <summary>
    /// Both base arguments are left at their type's default value.
    /// </summary>
    public InputScoreMapProcessingParameter() : base(default, default)
    {
    }
}
