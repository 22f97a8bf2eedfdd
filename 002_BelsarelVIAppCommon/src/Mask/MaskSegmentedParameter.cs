/*
 * Serializable settings for a segmented mask, tagged MaskType.Segmented for the base class, from
 * which CreateMaskProcessor builds a processor holding the same values. The properties are plain
 * auto-properties, so changes raise no notification and reach only processors created afterwards.
 */
namespace Belsarel.VI.App.Common.Mask;

using System;
using System.Runtime.Serialization;

using Belsarel.VI.Core.Prediction.Image.Preprocessing;

[Serializable]
[DataContract]
public class MaskSegmentedParameter : MaskParameter
{
    [DataMember(Name = "threshold")]
    public double Threshold { get; set; }

    [DataMember(Name = "isInverse")]
    public bool IsInverse { get; set; }

    [DataMember(Name = "isFill")]
    public bool IsFill { get; set; }

    [DataMember(Name = "fillMinArea")]
    public int FillMinArea { get; set; }

    [DataMember(Name = "fillMaxArea")]
    public int FillMaxArea { get; set; }

    [DataMember(Name = "morphologySize")]
    public int MorphologySize { get; set; }

    [DataMember(Name = "isSeparateKernels")]
    public bool IsSeparateKernels { get; set; }

    /// <summary>
    /// MorphologySizeX and MorphologySizeY are kept beside MorphologySize, and all three go to the
    /// processor whatever IsSeparateKernels holds.
    /// </summary>
    [DataMember(Name = "morphologySizeX")]
    public int MorphologySizeX { get; set; }

    [DataMember(Name = "morphologySizeY")]
    public int MorphologySizeY { get; set; }

    /// <summary>
    /// Each argument maps to the property of the same name; none is range-checked here.
    /// </summary>
    public MaskSegmentedParameter(
        string className,
        MaskColor maskColor,
        bool isInherit,
        double threshold,
        bool isInverse,
        bool isFill,
        int fillMinArea,
        int fillMaxArea,
        int morphologySize,
        bool isSeparateKernels,
        int morphologySizeX,
        int morphologySizeY)
        : base(MaskType.Segmented, className, maskColor, isInherit)
    {
        Threshold = threshold;
        IsInverse = isInverse;
        IsFill = isFill;
        FillMinArea = fillMinArea;
        FillMaxArea = fillMaxArea;
        MorphologySize = morphologySize;
        MorphologySizeX = morphologySizeX;
        MorphologySizeY = morphologySizeY;
        IsSeparateKernels = isSeparateKernels;
    }

    /// <inheritdoc />
    public override IMaskProcessor CreateMaskProcessor()
    {
        // Each call returns a new processor. IsInherit goes to its constructor and is assigned
        // again in the initializer, which runs after the constructor, so both places carry the
        // same value.
        var maskSegmentedProcessor = new MaskSegmentedProcessor(IsInherit) {
            ClassName = ClassName,
            MaskColor = MaskColor,
            IsInherit = IsInherit,
            Threshold = Threshold,
            IsInverse = IsInverse,
            IsFill = IsFill,
            FillMinArea = FillMinArea,
            FillMaxArea = FillMaxArea,
            MorphologySize = MorphologySize,
            MorphologySizeX = MorphologySizeX,
            MorphologySizeY = MorphologySizeY,
            IsSeparateKernels = IsSeparateKernels
        };

        return maskSegmentedProcessor;
    }
}
