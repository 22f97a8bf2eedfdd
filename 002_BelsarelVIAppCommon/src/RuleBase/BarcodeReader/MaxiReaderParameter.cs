/*
 * Keeps the settings for BarcodeReaderMethod.Maxi: an optional ResizeSize and an IsFinish flag,
 * each serialized under a lowercase data-member name. Setting a property stores the value and then
 * raises UpdateRuleBaseParameterEventArgs with RuleBaseType and this object. The constructors fill
 * the fields directly with defaults or caller values, so they trigger no change event.
 */
using Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader;
using System;
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common.RuleBase.BarcodeReader;

/// <summary>
/// MaxiCodeでデータ取得を行う
/// </summary>
[Serializable]
[DataContract]
public class MaxiReaderParameter :
    BarcodeReaderParameter
{
    #region プロパティ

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
    private bool
        _IsFinish;
    /// <summary>
    /// 処理完了したかどうかを取得または設定する。
    /// </summary>
    [DataMember(Name = "isFinish")]
    public bool IsFinish
    {
        get => _IsFinish;
        set
        {
            // The flag is written before subscribers are told. Setting it to its current value
            // still raises the event, because there is no comparison.
            _IsFinish = value;
            // パラメータ変更通知処理
            UpdateRuleBaseParameterEventArgs?.Invoke(this, new(RuleBaseType, this));
        }
    }

    #endregion

    #region 関数

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public MaxiReaderParameter(int number) :
        base(BarcodeReaderMethod.Maxi, number)
    {
        // default leaves ResizeSize null and IsFinish is explicitly false, so a new instance
        // carries no size and an unset flag.
        _ResizeSize = default;
        _IsFinish = false;
    }

    /// <summary>
    /// パブリックコンストラクタ
    /// </summary>
    /// <param name="number">番号</param>
    /// <param name="resizeSize">指定サイズに拡大・縮小する処理において、拡大・縮小の最大値</param>
    /// <param name="isFinish">処理完了したかどうか</param>
    /// <exception cref="ArgumentOutOfRangeException"></exception>
    public MaxiReaderParameter(int number, int? resizeSize, bool isFinish) :
        base(BarcodeReaderMethod.Maxi, number)
    {
        _ResizeSize = resizeSize;
        _IsFinish = isFinish;
    }

    #endregion
}
