namespace Belsarel.VI.Core.Data;

/// <summary>
/// <see cref="BelsarelException"/>の種類
/// </summary>
public enum BelsarelExceptionType
{
    /// <summary>パラメータが不正</summary>
    InvalidParameterError,
    /// <summary>画像のチャンネル数が学習時と異なる</summary>
    Image_DifferentChannelNumberWithTraining,
}
