/*
 * Event arguments for a task rename. They pass a Rename update for the task, with false as the
 * base's third argument, and require the previous task name to be non-null.
 */
using System;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// タスクの名前が変わったことを知らせるイベント引数
    /// </summary>
    public class RenameTaskEventArgs : UpdateTaskEventArgs
    {
        /// <summary>
        /// 変更前の名前
        /// rename時のみ
        /// </summary>
        public string OrgTaskName { get; private set; }
        
        public RenameTaskEventArgs(TaskData taskData, string orgTaskName):
            base(UpdateTaskEventArgs.UpdateTypes.Rename, taskData, false)
        {
            OrgTaskName = orgTaskName ?? throw new ArgumentNullException(nameof(orgTaskName));
        }
    }
}
