/*
 * Segmentation task option holding the class names to target and a map from class name to that
 * class's segmentation option; both are plain settable properties.
 */
using System;
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Options
{
    [Serializable]
    public class SegmentationTaskOutputProcessOption : TaskOutputProcessOption, ISegmentationTaskOutputProcessOption
    {
        
        public IReadOnlyList<string> TargetClassNames { get; set; }
        
        public IReadOnlyDictionary<string, ISegmentationClassOutputProcessOption> Classes { get; set; }
    }
}
