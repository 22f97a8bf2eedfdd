using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing;

/// <summary>스코어 맵 처리 파라미터를 나타냅니다.</summary>
[Serializable]
[DataContract]
public abstract class ScoreMapProcessingParameter : RuleBaseParameter
{
    /// <summary>Score Map Processing Method 값.</summary>
    private ScoreMapProcessingMethod _ScoreMapProcessingMethod;

    /// <summary>Score Map Processing Method 값을 가져오거나 설정합니다.</summary>
    [DataMember(Name = "scoreMapProcessingMethod")]
    public ScoreMapProcessingMethod ScoreMapProcessingMethod
    {
        get => _ScoreMapProcessingMethod;
        set
        {
            // Unlike the subclass setters, this setter raises no update event, so listeners are
            // not told when the method changes.
            _ScoreMapProcessingMethod = value;
        }
    }

    /// <summary>스코어 맵 처리 파라미터의 새 인스턴스를 초기화합니다.</summary>
    /// <param name="scoreMapProcessingMethod">스코어 맵 처리 방법.</param>
    /// <param name="number">번호.</param>
    protected ScoreMapProcessingParameter(ScoreMapProcessingMethod scoreMapProcessingMethod, int number) :
        base(RuleBaseType.ScoreMapProcessing, number)
    {
        // The base always receives RuleBaseType.ScoreMapProcessing. Each subclass fixes only the
        // method.
        _ScoreMapProcessingMethod = scoreMapProcessingMethod;
    }
}
