using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ScoreMapProcessing;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.ScoreMapProcessing;

/// <summary>개구부 스코어 맵 처리 파라미터를 나타냅니다.</summary>
[Serializable]
[DataContract]
public class OpeningScoreMapProcessingParameter : ScoreMapProcessingParameter
{
    /// <summary>Kernel Size 값.</summary>
    private int _KernelSize;

    /// <summary>Kernel Shape 값.</summary>
    private KernelShape _KernelShape;

    /// <summary>Separate Kernels 여부.</summary>
    private bool _IsSeparateKernels;

    /// <summary>Kernel Size X 값.</summary>
    private int _KernelSizeX;

    /// <summary>Kernel Size Y 값.</summary>
    private int _KernelSizeY;

    /// <summary>Kernel Size 값을 가져오거나 설정합니다.</summary>
    [DataMember(Name = "kernelSize")]
    public int KernelSize
    {
        get => _KernelSize;
        set
        {
            // The field is assigned before the event is raised, so listeners that read this
            // instance see the new value. The event fires on every set, even when the value is
            // unchanged. With no subscribers, nothing is raised.
            _KernelSize = value;
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
        }
    }

    /// <summary>Kernel Shape 값을 가져오거나 설정합니다.</summary>
    [DataMember(Name = "kernelShape")]
    public KernelShape KernelShape
    {
        get => _KernelShape;
        set
        {
            _KernelShape = value;
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
        }
    }

    /// <summary>Separate Kernels 여부를 가져오거나 설정합니다.</summary>
    [DataMember(Name = "isSeparateKernels")]
    public bool IsSeparateKernels
    {
        get => _IsSeparateKernels;
        set
        {
            _IsSeparateKernels = value;
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
        }
    }

    /// <summary>Kernel Size X 값을 가져오거나 설정합니다.</summary>
    [DataMember(Name = "kernelSizeX")]
    public int KernelSizeX
    {
        get => _KernelSizeX;
        set
        {
            _KernelSizeX = value;
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
        }
    }

    /// <summary>Kernel Size Y 값을 가져오거나 설정합니다.</summary>
    [DataMember(Name = "kernelSizeY")]
    public int KernelSizeY
    {
        get => _KernelSizeY;
        set
        {
            _KernelSizeY = value;
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new UpdateRuleBaseParameterEventArgs(RuleBaseType, this));
        }
    }

    /// <summary>개구부 스코어 맵 처리 파라미터의 새 인스턴스를 초기화합니다.</summary>
    /// <param name="number">번호.</param>
    public OpeningScoreMapProcessingParameter(int number) :
        base(ScoreMapProcessingMethod.Opening, number)
    {
        // Fields are set directly, so construction raises no update event. DataContractSerializer
        // does not run constructors, so members missing from serialized data stay 0 or false
        // instead of these defaults.
        _KernelSize = 3;
        _KernelShape = KernelShape.Cross;
        _IsSeparateKernels = false;
        // The per-axis sizes start equal to KernelSize, at 3 each.
        _KernelSizeX = 3;
        _KernelSizeY = 3;
    }

    /// <summary>개구부 스코어 맵 처리 파라미터의 새 인스턴스를 초기화합니다.</summary>
    /// <param name="number">번호.</param>
    /// <param name="openingScoreMapProcessing">개구부 스코어 맵 처리.</param>
    /// <exception cref="ArgumentNullException">매개변수 값이 NULL입니다.</exception>
    public OpeningScoreMapProcessingParameter(int number, OpeningScoreMapProcessing openingScoreMapProcessing) :
        base(ScoreMapProcessingMethod.Opening, number)
    {
        // This check runs before any field is read, so a null source fails with the parameter
        // name.
        if (openingScoreMapProcessing == null)
        {
            throw new ArgumentNullException(nameof(openingScoreMapProcessing));
        }
        _KernelSize = openingScoreMapProcessing.KernelSize;
        _KernelShape = openingScoreMapProcessing.KernelShape;
        _IsSeparateKernels = openingScoreMapProcessing.IsSeparateKernels;
        // X and Y are copied even when IsSeparateKernels is false, so they are kept if it is later
        // switched on.
        _KernelSizeX = openingScoreMapProcessing.KernelSizeX;
        _KernelSizeY = openingScoreMapProcessing.KernelSizeY;
    }
}
