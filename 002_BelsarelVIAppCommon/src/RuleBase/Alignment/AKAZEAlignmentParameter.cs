/*
 * Holds the settings for AKAZE feature-point alignment and serializes them through data contracts
 * under lowercase member names. Each public setter first stores its value and then raises
 * UpdateRuleBaseParameterEventArgs with RuleBaseType and the instance, so subscribers hear of
 * every assignment made after construction. The constructors write the backing fields directly and
 * raise no event. One constructor fills fixed defaults, and the other copies each setting from an
 * AKAZEAlignmentProcessing object. Both pass AlignmentMethod.AKAZE and the number to the base
 * before any field is set.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment;
using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.Alignment;

/// <summary>
/// AKAZEでアライメントを行う。
/// </summary>
[Serializable]
[DataContract]
public class AKAZEAlignmentParameter :
    AlignmentParameter
{
    #region プロパティ

    /// <summary>
    /// The constructors assign this and the other backing fields directly, so the initial values
    /// never reach subscribers as change events.
    /// </summary>
    private bool
        _UseTemplateMaskImage;
    /// <summary>
    /// 取得または設定対象範囲を示すマスクイメージデータを指定するか否かを取得または設定する。
    /// </summary>
    [DataMember(Name = "useTemplateMaskImage")]
    public bool UseTemplateMaskImage
    {
        get => _UseTemplateMaskImage;
        set
        {
            // The field is written before the event is raised, so a handler that reads the
            // property back sees the new value. The ?. call does nothing when no handler is
            // attached. There is no equality check, so assigning the current value again still
            // sends a notification.
            _UseTemplateMaskImage = value;
            // パラメータ変更通知処理
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new(RuleBaseType, this));
        }
    }
    private int
        _MaxMatchPointCount;
    /// <summary>
    /// アライメント用に利用する最大特徴点数を取得または設定する。
    /// </summary>
    [DataMember(Name = "maxMatchPointCount")]
    public int MaxMatchPointCount
    {
        get => _MaxMatchPointCount;
        set
        {
            // No range check is made here, so zero or negative counts are stored and announced as
            // given.
            _MaxMatchPointCount = value;
            // パラメータ変更通知処理
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new(RuleBaseType, this));
        }
    }
    private bool
        _IsScaling;
    /// <summary>
    /// 画像の拡大率・縮小率を考慮して検出するか否かを取得または設定する。
    /// </summary>
    [DataMember(Name = "isScaling")]
    public bool IsScaling
    {
        get => _IsScaling;
        set
        {
            _IsScaling = value;
            // パラメータ変更通知処理
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new(RuleBaseType, this));
        }
    }
    /// <summary>
    /// Nullable, so null stays distinct from every size value, including 0.
    /// </summary>
    private int?
        _ResizeSize;
    /// <summary>
    /// 指定サイズに拡大・縮小する処理において、拡大・縮小の最大値を取得または設定する。
    /// </summary>
    [DataMember(Name = "resizeSize")]
    public int? ResizeSize
    {
        get => _ResizeSize;
        set
        {
            _ResizeSize = value;
            // パラメータ変更通知処理
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new(RuleBaseType, this));
        }
    }
    private AKAZEDescriptorType
        _DescriptorType;
    /// <summary>
    /// 特徴点記述子の種類を取得または設定する。
    /// </summary>
    [DataMember(Name = "descriptorType")]
    public AKAZEDescriptorType DescriptorType
    {
        get => _DescriptorType;
        set
        {
            _DescriptorType = value;
            // パラメータ変更通知処理
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new(RuleBaseType, this));
        }
    }
    private int
        _DescriptorSize;
    /// <summary>
    /// 特徴点記述子のサイズを取得または設定する。
    /// </summary>
    [DataMember(Name = "descriptorSize")]
    public int DescriptorSize
    {
        get => _DescriptorSize;
        set
        {
            _DescriptorSize = value;
            // パラメータ変更通知処理
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new(RuleBaseType, this));
        }
    }
    private int
        _DescriptorChannels;
    /// <summary>
    /// 特徴点記述子のチャンネル数を取得または設定する。
    /// </summary>
    [DataMember(Name = "descriptorChannels")]
    public int DescriptorChannels
    {
        get => _DescriptorChannels;
        set
        {
            _DescriptorChannels = value;
            // パラメータ変更通知処理
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new(RuleBaseType, this));
        }
    }
    /// <summary>
    /// Any float is accepted, including zero or negative values; validation, if any, lies outside
    /// this class.
    /// </summary>
    private float
        _Threshold;
    /// <summary>
    /// 特徴点を検出する際の閾値を取得または設定する。
    /// </summary>
    [DataMember(Name = "threshold")]
    public float Threshold
    {
        get => _Threshold;
        set
        {
            _Threshold = value;
            // パラメータ変更通知処理
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new(RuleBaseType, this));
        }
    }
    private int
        _NOctaves;
    /// <summary>
    /// 非線形スケール空間が持つオクターブ数を取得または設定する。
    /// </summary>
    [DataMember(Name = "nOctaves")]
    public int NOctaves
    {
        get => _NOctaves;
        set
        {
            _NOctaves = value;
            // パラメータ変更通知処理
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new(RuleBaseType, this));
        }
    }
    private int
        _NOctaveLayers;
    /// <summary>
    /// オクターブあたりの非線形スケール空間における階層数を取得または設定する。
    /// </summary>
    [DataMember(Name = "nOctaveLayers")]
    public int NOctaveLayers
    {
        get => _NOctaveLayers;
        set
        {
            _NOctaveLayers = value;
            // パラメータ変更通知処理
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new(RuleBaseType, this));
        }
    }
    private KAZEDiffusivityType
        _Diffusivity;
    /// <summary>
    /// 拡散（非線形スケール空間の構築）に取り組む種類を取得または設定する。
    /// </summary>
    [DataMember(Name = "diffusivity")]
    public KAZEDiffusivityType Diffusivity
    {
        get => _Diffusivity;
        set
        {
            _Diffusivity = value;
            // パラメータ変更通知処理
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new(RuleBaseType, this));
        }
    }

    #endregion

    #region 関数

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="number">番号</param>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public AKAZEAlignmentParameter(int number) :
        base(AlignmentMethod.AKAZE, number)
    {
        // The base constructor has already run with AlignmentMethod.AKAZE and the number by the
        // time these defaults are written.
        _UseTemplateMaskImage = false;
        // The count starts at int.MinValue, not zero, so a fresh instance reports a negative count
        // until a value is set.
        _MaxMatchPointCount = int.MinValue;
        _IsScaling = false;
        // default for int? is null, so ResizeSize starts with no value.
        _ResizeSize = default;
        _DescriptorType = AKAZEDescriptorType.Mldb;
        _DescriptorSize = 0;
        _DescriptorChannels = 3;
        _Threshold = 0.001f;
        _NOctaves = 4;
        _NOctaveLayers = 4;
        _Diffusivity = KAZEDiffusivityType.PmG2;
    }

    /// <summary>
    /// パブリックコンストラクタ
    /// </summary>
    /// <param name="number">番号</param>
    /// <param name="akazeAlignmentProcessing">パラメータ</param>
    /// <exception cref="ArgumentNullException"></exception>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public AKAZEAlignmentParameter(int number, AKAZEAlignmentProcessing akazeAlignmentProcessing) :
        base(AlignmentMethod.AKAZE, number)
    {
        // Because the base call runs first, a null argument is detected only after the base
        // constructor has accepted number.
        if (akazeAlignmentProcessing is null)
        {
            throw new ArgumentNullException(nameof(akazeAlignmentProcessing));
        }
        // The processing object's settings are copied one field at a time as a snapshot. Nothing
        // in this class keeps the two objects in step afterwards.
        _UseTemplateMaskImage = akazeAlignmentProcessing.UseTemplateMaskImage;
        _MaxMatchPointCount = akazeAlignmentProcessing.MaxMatchPointCount;
        _IsScaling = akazeAlignmentProcessing.IsScaling;
        _ResizeSize = akazeAlignmentProcessing.ResizeSize;
        _DescriptorType = akazeAlignmentProcessing.DescriptorType;
        _DescriptorSize = akazeAlignmentProcessing.DescriptorSize;
        _DescriptorChannels = akazeAlignmentProcessing.DescriptorChannels;
        _Threshold = akazeAlignmentProcessing.Threshold;
        _NOctaves = akazeAlignmentProcessing.NOctaves;
        _NOctaveLayers = akazeAlignmentProcessing.NOctaveLayers;
        _Diffusivity = akazeAlignmentProcessing.Diffusivity;
    }

    #endregion
}
