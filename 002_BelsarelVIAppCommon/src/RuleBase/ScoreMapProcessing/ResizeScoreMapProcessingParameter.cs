using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing;

/// <summary>크기 조정 스코어 맵 처리 파라미터를 나타냅니다.</summary>
[Serializable]
[DataContract]
public class ResizeScoreMapProcessingParameter : ScoreMapProcessingParameter
{
    /// <summary>Resize Size 값.</summary>
    private int? _ResizeSize;

    /// <summary>Resize Mode 값.</summary>
    private ResizeMode _ResizeMode;

    /// <summary>Resize Size 값을 가져오거나 설정합니다.</summary>
    [DataMember(Name = "resizeSize")]
    public int? ResizeSize
    {
        get => _ResizeSize;
        set
        {
            // The value is assigned first and then the event is raised. This happens on every set,
            // including null and unchanged values.
            _ResizeSize = value;
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
        }
    }

    /// <summary>Resize Mode 값을 가져오거나 설정합니다.</summary>
    [DataMember(Name = "resizeMode")]
    public ResizeMode ResizeMode
    {
        get => _ResizeMode;
        set
        {
            _ResizeMode = value;
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
        }
    }

    /// <summary>크기 조정 스코어 맵 처리 파라미터의 새 인스턴스를 초기화합니다.</summary>
    /// <param name="number">번호.</param>
    public ResizeScoreMapProcessingParameter(int number) :
        base(ScoreMapProcessingMethod.Resize, number)
    {
        // ResizeSize starts as null and ResizeMode starts at its zero enum value. These match what
        // the runtime already assigns.
        _ResizeSize = default;
        _ResizeMode = default;
    }

    /// <summary>크기 조정 스코어 맵 처리 파라미터의 새 인스턴스를 초기화합니다.</summary>
    /// <param name="number">번호.</param>
    /// <param name="resizeScoreMapProcessing">크기 조정 스코어 맵 처리.</param>
    /// <exception cref="ArgumentNullException">매개변수 값이 NULL입니다.</exception>
    public ResizeScoreMapProcessingParameter(int number, ResizeScoreMapProcessing resizeScoreMapProcessing) :
        base(ScoreMapProcessingMethod.Resize, number)
    {
        // A null source is rejected before its ResizeSize and ResizeMode are read.
        if (resizeScoreMapProcessing == null)
        {
            throw new ArgumentNullException(nameof(resizeScoreMapProcessing));
        }
        _ResizeSize = resizeScoreMapProcessing.ResizeSize;
        _ResizeMode = resizeScoreMapProcessing.ResizeMode;
    }
}
