/*
 * Input to a rule step, tagged with its RuleBaseType.
 */
namespace Belsarel.VI.Core.Prediction.Image.RuleBase;

public interface IRuleBaseInputData
{
    RuleBaseType RuleBaseType { get; }
}
