/*
 * Serializable export container holding a list of tasks and the package version they came from.
 * When constructed, the version defaults to AppData.MsixPackageVersion. The two factory methods
 * wrap one task or a list of tasks in a new collection. Clone keeps the version and clones each
 * task through TaskData.Clone.
 */
using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// 外部データ形式エクスポート可能なタスクのコレクションクラスです。
    /// </summary>
    [Serializable, DataContract]
    public class ExportableTaskCollection
    {
        #region プロパティ

        /// <summary>
        /// ソースとなったMSIXのバージョンを取得します。
        /// </summary>
        [DataMember(Name = "sourceVersion")]
        public Version SourceVersion { get; private set; } = AppData.MsixPackageVersion;

        /// <summary>
        /// 複数のタスクデータを取得、または設定します。
        /// </summary>
        [DataMember(Name = "tasks")]
        public List<TaskData> Tasks { get; set; } = new List<TaskData>();
        #endregion

        #region メソッド

        /// <summary>
        /// <paramref name="taskData"/>のタスクからタスクのコレクションを作成します。
        /// </summary>
        /// <param name="taskData">タスク。</param>
        /// <returns>タスクのコレクション</returns>
        public static ExportableTaskCollection CreateFromTask(TaskData taskData)
        {
            var collection = new ExportableTaskCollection();
            // List.Add accepts null, so a null task is stored as an entry.
            collection.Tasks.Add(taskData);

            return collection;
        }

        /// <summary>
        /// <paramref name="taskData"/>のタスクからタスクのコレクションを作成します。
        /// </summary>
        /// <param name="taskData">タスク。</param>
        /// <returns>タスクのコレクション</returns>
        public static ExportableTaskCollection CreateFromTaskList(List<TaskData> taskData)
        {
            var collection = new ExportableTaskCollection();
            // The elements are copied into the collection's own list, and a null list makes
            // AddRange throw ArgumentNullException.
            collection.Tasks.AddRange(taskData);

            return collection;
        }

        /// <summary>
        /// コピーを作成します。
        /// </summary>
        /// <returns>コピー。</returns>
        public ExportableTaskCollection Clone()
        {
            // The initializer overwrites the version read from AppData during construction, so the
            // copy keeps the source's version.
            return new ExportableTaskCollection
            {
                SourceVersion = SourceVersion,
                Tasks = Tasks.Select(x => x.Clone()).ToList()
            };
        }
        #endregion
    }
}
