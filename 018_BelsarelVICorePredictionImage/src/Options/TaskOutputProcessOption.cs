/*
 * Base task option carrying the task name, shared by the detection and segmentation task options.
 */
using System;

namespace Belsarel.VI.Core.Prediction.Image.Options
{
    [Serializable]
    public class TaskOutputProcessOption : ITaskOutputProcessOption
    {
        public string TaskName { get; set; }
    }
}
