/*
 * Disposable alignment engine: CreateTemplate takes template and template mask image paths, and
 * Process takes an image, a bounding box and an optional mask image, returning a bounding box;
 * template key points and match points are read-only views, with a MaxMatchPointCount limit and a
 * scaling flag.
 */
using Belsarel.VI.Core.Data;
using System;
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.Alignment;

public interface IAlignmentProcessing : IDisposable
{
    bool UseTemplateMaskImage { get; }

    int MaxMatchPointCount { get; }

    bool IsScaling { get; }

    IReadOnlyCollection<PointD> TemplateKeyPoints { get; }

    IReadOnlyCollection<PointD> MatchPoints { get; }

    IBoundingBox Process(IImage image, IBoundingBox boundingBox, IImage maskImage = null);

    void CreateTemplate(string templateImagePath, string templateMaskImagePath);
}
