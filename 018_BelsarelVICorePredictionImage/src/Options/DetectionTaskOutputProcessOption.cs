/*
 * Detection task option that exposes its target class names and its per-class detection options
 * only through read-only interfaces over private collections.
 */
using System;
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Options
{
    [Serializable]
    public class DetectionTaskOutputProcessOption : TaskOutputProcessOption, IDetectionTaskOutputProcessOption
    {
        private List<string> InnterTargetClassNames;
        public IReadOnlyList<string> TargetClassNames => InnterTargetClassNames;

        /// <summary>
        /// Keyed by class name; Classes returns this same dictionary behind a read-only interface,
        /// so later changes to it show through.
        /// </summary>
        private Dictionary<string, IDetectionClassOutputProcessOption> InnerClasses;
        public IReadOnlyDictionary<string, IDetectionClassOutputProcessOption> Classes => InnerClasses;
    }
}
