using System;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// Properties of event data for class updates
    /// </summary>
    public class UpdateClassEventArgs : UpdateTaskEventArgs
    {
        /// <summary>
        /// Always non-null; the constructor rejects a null class.
        /// </summary>
        public ClassData ClassData { get; private set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="updateTypes">Update type</param>
        /// <param name="taskData">TaskData</param>
        /// <param name="classData">classData</param>
        public UpdateClassEventArgs(UpdateTypes updateTypes, TaskData taskData, ClassData classData) : base(updateTypes, taskData, false)
        {
            // The exception is named after the property, not the constructor parameter.
            ClassData = classData ?? throw new ArgumentNullException($"{nameof(ClassData)}");
        }
    }
}
