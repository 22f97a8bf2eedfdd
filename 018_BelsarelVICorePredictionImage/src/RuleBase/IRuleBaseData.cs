/*
 * Disposable rule step with a settable RuleBaseType and a settable Number.
 */
using System;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase;

public interface IRuleBaseData : IDisposable
{
    RuleBaseType RuleBaseType { get; set; }

    int Number { get; set; }
}
