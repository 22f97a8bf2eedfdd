/*
 * Disposable image-processing output of a rule step, with its type and a settable InputImage.
 */
using Belsarel.VI.Core.Data;
using System;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase;

public interface IRuleBaseOutputData : IImageProcessingOutput, IDisposable
{
    IImage InputImage { get; set; }

    RuleBaseType RuleBaseType { get; }
}
