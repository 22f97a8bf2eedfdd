using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing;

/// <summary>Prewitt 스코어 맵 처리 파라미터를 나타냅니다.</summary>
[Serializable]
[DataContract]
public class PrewittScoreMapProcessingParameter : ScoreMapProcessingParameter
{
    /// <summary>Prewitt 스코어 맵 처리 파라미터의 새 인스턴스를 초기화합니다.</summary>
    /// <param name="number">번호.</param>
    public PrewittScoreMapProcessingParameter(int number) :
        base(ScoreMapProcessingMethod.Prewitt, number)
    {
    }
}
