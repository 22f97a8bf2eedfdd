/*
 * Disposable mask step that maps one processing buffer to another, exposing its MaskType, class
 * name, settable MaskColor and IsInherit flag.
 */
using System;

namespace Belsarel.VI.Core.Prediction.Image.Preprocessing;

public interface IMaskProcessor : IDisposable
{
    MaskType MaskType { get; }

    string ClassName { get; }

    MaskColor MaskColor { get; set; }

    bool IsInherit { get; }

    ProcessingImageBuffer Process(ProcessingImageBuffer imageBuffer);
}
