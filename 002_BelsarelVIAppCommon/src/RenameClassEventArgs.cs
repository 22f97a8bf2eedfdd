/*
 * Event arguments for a class rename. They pass the RenameClass update type, the task and the
 * class to the base, and keep the former class name, which must not be null.
 */
using System;

namespace Belsarel.VI.App.Common
{
    public class RenameClassEventArgs : UpdateClassEventArgs
    {
        /// <summary>
        /// 変更前の名前
        /// rename時のみ
        /// </summary>
        public string OrgClassName { get; private set; }

        public RenameClassEventArgs(TaskData taskData, ClassData classData, string orgClassName) :
            base(UpdateTaskEventArgs.UpdateTypes.RenameClass, taskData, classData)
        {
            OrgClassName = orgClassName ?? throw new ArgumentNullException(nameof(orgClassName));
        }
    }
}
