/*
 * Maps a task type to its category with a switch in which several cases share one return, so a new
 * task type needs a case here.
 */
namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// <see cref="TaskType"/> の拡張メソッドです。
    /// </summary>
    public static class TaskTypeExtend
    {
        /// <summary>
        /// タスク種別が属するタスクカテゴリーを取得する。
        /// </summary>
        /// <param name="taskType">タスク種別</param>
        public static TaskCategory GetCategory(this TaskType taskType)
        {
            // Two input types, four machine-learning types and eight rule-base types fall through
            // to a shared return. The other three categories take one type each.
            switch (taskType)
            {
                case TaskType.InputImage:
                case TaskType.OutputImage:
                    return TaskCategory.Input;

                case TaskType.Classification:
                case TaskType.Segmentation:
                case TaskType.Detection:
                case TaskType.AnomalyDetection:
                    return TaskCategory.MachineLearning;

                case TaskType.ImageProcessing:
                case TaskType.ScoreMapProcessing:
                case TaskType.ShapeExtraction:
                case TaskType.Alignment:
                case TaskType.Script:
                case TaskType.LuminanceClassification:
                case TaskType.ImageTransformation:
                case TaskType.BarcodeReader:
                    return TaskCategory.RuleBase;

                case TaskType.TextDetection:
                    return TaskCategory.TextDetection;

                case TaskType.FixedScript:
                    return TaskCategory.LearnedModel;

                case TaskType.ROIComparison:
                    return TaskCategory.Comparison;
            }
            // Any type not listed, including a value cast from an undefined number, yields None
            // instead of throwing.
            return TaskCategory.None;
        }
    }
}
