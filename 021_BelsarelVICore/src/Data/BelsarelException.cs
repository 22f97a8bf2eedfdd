namespace Belsarel.VI.Core.Data;

/// <summary>
/// 種類付きの例外
/// </summary>
[Serializable]
public class BelsarelException : Exception
{
    /// <summary>
    /// 例外の種類
    /// </summary>
    public BelsarelExceptionType ExceptionType { get; }

    /// <summary>
    /// 種類を指定して初期化する
    /// </summary>
    public BelsarelException(BelsarelExceptionType exceptionType) : base(exceptionType.ToString())
    {
        ExceptionType = exceptionType;
    }
}
