using Belsarel.VI.Core.Data;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// データセットの画像 1 枚（ファイル、領域、アノテーション、推論結果）を表すインターフェイスです。
    /// </summary>
    public interface IDatasetImage
    {
        /// <summary>ファイル名</summary>
        string FileName { get; }

        /// <summary>画像ファイルのパス</summary>
        string ImageFilePath { get; }

        /// <summary>画像に設定された領域</summary>
        IReadOnlyList<IBoundingBox> ROIs { get; }

        /// <summary>アノテーションデータ</summary>
        IAnnotationData AnnotationData { get; }

        /// <summary>推論結果データ</summary>
        IPredictionData PredictionData { get; }

        /// <summary>画像コメント</summary>
        string Comment { get; }
    }
}
