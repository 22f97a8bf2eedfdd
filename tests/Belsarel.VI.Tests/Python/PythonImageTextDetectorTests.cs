/*
 * Checks how the text detector turns the service's JSON replies into outputs, one per input image,
 * each item carrying its corrected text, original text, box and score. It also checks how the
 * correction table rewrites text, using a subclass that exposes the protected parser.
 */
using System.Text;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Data.OpenCv;
using Belsarel.VI.Core.Engine;
using DRectangle = System.Drawing.Rectangle;

namespace Belsarel.VI.Tests.Python;

public class PythonImageTextDetectorTests
{
    /// <summary>Reaches the protected parsing of the service's JSON blocks.</summary>
    private sealed class Detector(Dictionary<string, string> corrections)
        : PythonImageTextDetector("py", false, false, 0.5, errorCorrections: corrections)
    {
        public List<IImagePredictorOutput> Parse(IReadOnlyList<string> json, IReadOnlyList<IImage> images)
            => ParseOutputs(json.Select(Encoding.UTF8.GetBytes).ToList(), images, null);
    }

    [Fact]
    public void ServiceJsonBecomesOneOutputPerImageWithCorrectedTextBoxAndScore()
    {
        using var first = new OpenCvImage(64, 32, 1);
        using var second = new OpenCvImage(64, 32, 1);
        var outputs = new Detector(new() { ["0"] = "O" }).Parse(
            ["""{"items":[{"x":3,"y":4,"width":30,"height":12,"text":"L0T 10","probability":0.875},{"x":5,"y":20,"width":9,"height":8,"text":"","probability":0.25}]}""",
             """{"items":[]}"""],
            [first, second]);

        Assert.Equal(2, outputs.Count);
        var items = ((IImageTextDetectorOutput)outputs[0]).Items.ToList();
        Assert.Same(first, outputs[0].InputImage);
        // With the table {"0": "O"}, "L0T 10" becomes "LOT 1O" because every zero is replaced,
        // while OriginalText keeps the raw reading.
        Assert.Equal(("LOT 1O", "L0T 10", new DRectangle(3, 4, 30, 12), 0.875), (items[0].Text, items[0].OriginalText, items[0].ROI.Rect, items[0].Score));
        Assert.Equal(("", 0.25), (items[1].Text, items[1].Score));
        // An empty items array still yields an output for its image, just with no items.
        Assert.Empty(((IImageTextDetectorOutput)outputs[1]).Items);
    }

    [Fact]
    public void CorrectTextAppliesCorrectionsInOrderEachOnTheResultOfTheLast()
    {
        var corrections = new Dictionary<string, string> { ["0"] = "O", ["OK"] = "0K", ["|"] = "I" };
        Assert.Equal("L0K |N", TextDetectorUtils.CorrectText("L0K |N", null));
        Assert.Null(TextDetectorUtils.CorrectText(null, corrections));
        // The corrections apply in turn: "0"→"O" leaves "LOK |N", "OK"→"0K" gives "L0K |N", and
        // "|"→"I" gives "L0K IN". Starting from "L0K |N" the first step gives "LOK |N", so it ends
        // the same way.
        Assert.Equal("L0K IN", TextDetectorUtils.CorrectText("LOK |N", corrections));
        Assert.Equal("L0K IN", TextDetectorUtils.CorrectText("L0K |N", corrections));
    }
}
