/*
 * Top-level output-processing option: the task names to process and a list of per-task options,
 * such as the detection and segmentation task options.
 */
using System;
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Options
{
    [Serializable]
    public class OutputProcessOption : IOutputProcessOption
    {
        public IReadOnlyList<string> TargetTaskNames { get; set; }
        public IReadOnlyList<ITaskOutputProcessOption> TaskOutputOptions { get; set; }
    }
}
