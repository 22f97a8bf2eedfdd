/*
 * Event data for cloning a task. It passes the new task to UpdateTaskEventArgs with update type
 * Clone and false as the third argument. The source task is kept as OriginTaskData, which must not
 * be null.
 */
namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// タスクのクローン時のイベントオブジェクトクラスです。
    /// </summary>
    public class CloneTaskEventArgs : UpdateTaskEventArgs
    {
        #region プロパティ

        /// <summary>
        /// クローン元のタスクデータを取得します。
        /// </summary>
        public TaskData OriginTaskData { get; private set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// <paramref name="taskData"/>の変更のタスクのクローン時のイベントオブジェクトクラスを初期化します。
        /// </summary>
        /// <param name="taskData">変更後のタスク。</param>
        /// <param name="originTaskData">クローン元のタスク。</param>
        /// <exception cref="ArgumentNullException"><paramref name="originTaskData"/>がnullです。</exception>
        public CloneTaskEventArgs(TaskData taskData, TaskData originTaskData)
            : base(UpdateTaskEventArgs.UpdateTypes.Clone, taskData, false)
        {
            // This check runs only after the base constructor has already received taskData.
            OriginTaskData = originTaskData ?? throw new ArgumentNullException(nameof(originTaskData));
        }
        #endregion
    }
}
