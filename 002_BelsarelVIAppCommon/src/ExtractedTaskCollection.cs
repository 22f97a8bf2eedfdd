/*
 * Pairs an exportable task collection with the directory path it was extracted to. Both values are
 * set once in the constructor and cannot change. Clone copies the collection through
 * ExportableTaskCollection.Clone and reuses the same path string.
 */
using Belsarel.VI.Core.Engine;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// MSIX形式の外部データを展開したデータを表すクラスです。
    /// </summary>
    public class ExtractedTaskCollection
    {
        #region プロパティ

        /// <summary>
        /// タスクのコレクションを取得します。
        /// </summary>
        public ExportableTaskCollection ExportableTaskCollection { get; }

        /// <summary>
        /// 概要データが展開されたディレクトリパスを取得します。
        /// </summary>
        public string ExtractedDirectory { get; }
        #endregion

        #region コンストラクタ
        /// <summary>
        /// MSIX形式の外部データを展開したデータを初期化します。
        /// </summary>
        /// <param name="exportableTaskCollection">タスクのコレクション。</param>
        /// <param name="extractedDirectory">概要データが展開されたディレクトリパス。</param>
        public ExtractedTaskCollection(ExportableTaskCollection exportableTaskCollection, string extractedDirectory)
        {
            // Neither argument is checked, so a null collection goes unnoticed until Clone
            // dereferences it.
            ExportableTaskCollection = exportableTaskCollection;
            ExtractedDirectory = extractedDirectory;
        }
        #endregion

        #region メソッド
        /// <summary>
        /// このクラスのコピーを作成します。
        /// </summary>
        /// <returns>コピー</returns>
        public ExtractedTaskCollection Clone()
        {
            // Only the task collection is copied; both objects refer to the same extracted
            // directory on disk.
            return new ExtractedTaskCollection(ExportableTaskCollection.Clone(), ExtractedDirectory);
        }
        #endregion
    }
}
