/*
 * Tests for luminance classification with a class list holding one grey-level rule, one RGB rule
 * and one HSV rule, plus the fallback name "unknown". The list is run through RuleBaseTask on
 * single-colour pictures, and directly with and without a mask. Because each picture is one
 * colour, the matching class takes the whole score of 100.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Engine;
using Belsarel.VI.Core.Prediction.Image;
using Belsarel.VI.Core.Prediction.Image.Output;
using Belsarel.VI.Core.Prediction.Image.RuleBase.LuminanceClassification;
using OpenCvSharp;

namespace Belsarel.VI.Tests.RuleBase;

public class LuminanceClassificationTests
{
    /// <summary>Dark by grey level, red by RGB, blue by HSV (hue 120 of 180 sits at 2/3 of the histogram); else unknown.</summary>
    private static LuminanceClassificationDataList Classes()
    {
        // The constructor argument is the name reported when no class matches.
        var list = new LuminanceClassificationDataList("unknown");
        list.Add(new LuminanceClassificationData(LuminanceClassificationMethod.Grayscale, new GrayscaleLuminanceClassification(new HistogramRange(0, 0.3, false, 80), "dark"), 0));
        list.Add(new LuminanceClassificationData(LuminanceClassificationMethod.RGB, new RGBLuminanceClassification(new HistogramRange(0.6, 1, false, 80), new HistogramRange(0, 0.3, false, 80), new HistogramRange(0, 0.3, false, 80), "red"), 0));
        list.Add(new LuminanceClassificationData(LuminanceClassificationMethod.HSV, new HSVLuminanceClassification(new HistogramRange(0.6, 0.75, false, 80), new HistogramRange(0.5, 1, false, 80), new HistogramRange(0.5, 1, false, 80), "blue"), 0));
        return list;
    }

    /// <summary>
    /// Colours are given in OpenCV's BGR order. (20, 20, 220) is red and (250, 100, 100) is blue
    /// with hue 120. Grey 128 has no saturation and sits above the dark range, so it matches no
    /// class.
    /// </summary>
    [Theory]
    [InlineData(30, 30, 30, "dark")]
    [InlineData(20, 20, 220, "red")]
    [InlineData(250, 100, 100, "blue")]
    [InlineData(128, 128, 128, "unknown")]
    public void RuleBaseTaskNamesTheClassWhoseHistogramRangesMatch(int b, int g, int r, string expected)
    {
        using var task = new RuleBaseTask(Classes(), null, null, null, "colour", null, null, null);
        using var picture = Drawn.Image(60, 40, m => m.SetTo(new Scalar(b, g, r)), 3);
        var outputs = new List<ITaskOutput>();

        var buffer = Assert.Single(task.Process(picture, new[] { Drawn.Frame(picture) }, outputs));

        var classifier = Assert.IsType<ImageClassifierOutput>(buffer.Output);
        Assert.Equal(expected, classifier.BestClassName);
        Assert.Equal(100, classifier.BestClassScore, 3);
        // When a class matches, exactly one named class scores above zero; for unknown, none does.
        Assert.Equal(expected == "unknown" ? 0 : 1, classifier.Scores.Count(s => s.Value > 0 && s.Key != "unknown"));
        var region = Assert.IsType<LuminanceClassificationRegionOutput>(Assert.Single(Assert.IsType<LuminanceClassificationTaskOutput>(Assert.Single(outputs)).Regions));
        // The region lists the three configured classes, plus an unknown entry when nothing
        // matched.
        Assert.Equal(expected == "unknown" ? 4 : 3, region.Classes.Count);
        Assert.Contains(HistogramType.Grayscale, region.Histograms.Keys);
    }

    [Fact]
    public void OnlyTheMaskedPixelsAreCounted()
    {
        // The left 20 of the 60 columns are red and the rest are mid grey.
        using var picture = Drawn.Image(60, 40, m => { m.SetTo(Scalar.All(128)); m[new Rect(0, 0, 20, 40)].SetTo(new Scalar(20, 20, 220)); }, 3);
        using var mask = Drawn.Image(60, 40, m => m[new Rect(0, 0, 20, 40)].SetTo(Scalar.All(255)));
        var list = Classes();

        using var whole = (LuminanceClassificationOutputData)list.Process(new LuminanceClassificationInputData(picture, new ClassifierHistogram()));
        using var masked = (LuminanceClassificationOutputData)list.Process(new LuminanceClassificationInputData(picture, new ClassifierHistogram(), mask));

        // Over the whole picture, the red pixels make up only a third, which does not satisfy the
        // red rule, so everything counts as unknown.
        Assert.Equal(100, whole.ClassifierHistogram.ClassNameScoreDictionary["unknown"]);
        Assert.Equal(0, whole.ClassifierHistogram.ClassNameScoreDictionary["red"]);
        // With the mask, only the red strip is counted, so red takes the full score and unknown
        // never appears as a key.
        Assert.Equal(100, masked.ClassifierHistogram.ClassNameScoreDictionary["red"], 3);
        Assert.DoesNotContain("unknown", masked.ClassifierHistogram.ClassNameScoreDictionary.Keys);
    }
}
