/*
 * Keeps a list of tasks and groups each one under its topmost ancestor by following parent names.
 */
namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// タスクの一式です。親子関係は各タスクの <see cref="TaskData.ParentTaskName"/> で表します。
    /// </summary>
    public class TaskDataSet
    {
        /// <summary>タスク一覧</summary>
        public IReadOnlyList<TaskData> Tasks { get; }

        public TaskDataSet(IEnumerable<TaskData> tasks)
        {
            // A null sequence throws; otherwise the sequence is copied into a list once.
            Tasks = tasks?.ToList() ?? throw new ArgumentNullException(nameof(tasks));
        }

        /// <summary>
        /// 最上位のタスクごとに、そのタスクと配下のタスク（一覧の順）をまとめた辞書を取得します。
        /// </summary>
        public Dictionary<TaskData, List<TaskData>> GetHierarchyTaskDictionary()
        {
            var hierarchy = new Dictionary<TaskData, List<TaskData>>();
            foreach (var task in Tasks)
            {
                // 親をたどって最上位のタスクを探す（循環していれば途中で止める）
                var root = task;
                var visited = new HashSet<TaskData> { root };
                // The first task with the parent's name is taken. For A, B under A and C under B,
                // all three map to A. If X and Y name each other, X gets root Y and Y gets root X.
                while (Tasks.FirstOrDefault(a => a.Name == root.ParentTaskName) is TaskData parent && visited.Add(parent))
                {
                    root = parent;
                }
                if (!hierarchy.TryGetValue(root, out var list))
                {
                    hierarchy[root] = list = new List<TaskData>();
                }
                list.Add(task);
            }
            return hierarchy;
        }
    }
}
