/*
 * Disposable list of rule steps: Add, Sort and CheckNumber manage it, CreateInputData wraps a
 * processing buffer as rule input, and Process takes that input plus startNumber and endNumber,
 * whose defaults span every int value.
 */
using System;
using System.Collections.Generic;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase;

public interface IRuleBaseDataList : IDisposable
{
    List<IRuleBaseData> RuleBaseDatas { get; }

    /// <summary>
    /// Default interface member that reads RuleBaseDatas.Count unless an implementer supplies its
    /// own.
    /// </summary>
    int Count => RuleBaseDatas.Count;

    int CurrentIndex { get; }

    void Add(IRuleBaseData addRuleBaseData);

    void Sort();

    bool CheckNumber();

    IRuleBaseOutputData Process(IRuleBaseInputData ruleBaseInputData, int startNumber = int.MinValue, int endNumber = int.MaxValue);

    IRuleBaseInputData CreateInputData(ProcessingImageBuffer processingImageBuffer);
}
