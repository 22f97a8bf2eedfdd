namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// 画像 1 枚分のアノテーションデータを表すインターフェイスです。
    /// </summary>
    public interface IAnnotationData : IDisposable
    {
        /// <summary>学習に使用できるかどうか</summary>
        bool IsTrainable { get; }

        /// <summary>アノテーションのタスク種別</summary>
        TaskType AnnotationType { get; set; }

        /// <summary>学習用の画像かどうか</summary>
        bool IsTrain { get; set; }
    }
}
