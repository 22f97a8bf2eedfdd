/*
 * Draws a QR code and a Code 128 barcode onto one white image using ZXing's writers, then reads
 * them back through rule-base barcode readers. The readers run once inside a task that places the
 * region at an offset in a larger picture, and once as a bare reader list. The theory varies
 * shrinking, whether a reader that reads ends the list, and a leading Code 39 reader that finds
 * nothing.
 */
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image;
using Belsarel.VI.Core.Prediction.Image.Output;
using Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader;
using OpenCvSharp;

namespace Belsarel.VI.Tests.RuleBase;

public class BarcodeReaderTests
{
    /// <summary>A QR code (120 px with its quiet zone) at (20, 20) and a Code 128 barcode (600 px, 4 px a module) at (170, 50), from ZXing's writers.</summary>
    private static IImage Codes() => Drawn.Image(800, 160, m =>
    {
        // The Mat starts black, so it is made white first and Paint only darkens the set modules.
        m.SetTo(Scalar.All(255));
        Paint(m, new ZXing.QrCode.QRCodeWriter().encode("RULE-BASE QR", ZXing.BarcodeFormat.QR_CODE, 120, 120), 20, 20);
        Paint(m, new ZXing.OneD.Code128Writer().encode("RULE-128", ZXing.BarcodeFormat.CODE_128, 600, 60), 170, 50);
    });

    private static void Paint(Mat mat, ZXing.Common.BitMatrix bits, int x, int y)
    {
        for (var j = 0; j < bits.Height; j++)
            for (var i = 0; i < bits.Width; i++)
                if (bits[i, j]) mat.Set(y + j, x + i, (byte)0);
    }

    private static BarcodeReaderDataList Readers(int? resize, bool isFinish, bool leadingMiss = false)
    {
        var list = new BarcodeReaderDataList();
        // The image holds no Code 39 code, so this reader always misses. It is created with the
        // finishing flag set, and the expected texts show that its miss doesn't end the list.
        if (leadingMiss) list.Add(new BarcodeReaderData(BarcodeReaderMethod.Code39, new Code39Reader(resize, true), 0));
        list.Add(new BarcodeReaderData(BarcodeReaderMethod.Qr, new QrReader(resize, isFinish), 0));
        list.Add(new BarcodeReaderData(BarcodeReaderMethod.Code128, new Code128Reader(resize, isFinish), 0));
        return list;
    }

    [Fact]
    public void RuleBaseTaskReadsBothCodesIntoImageCoordinates()
    {
        using var task = new RuleBaseTask(Readers(null, false), null, null, null, "codes", null, null, null);
        using var region = Codes();
        using var picture = Drawn.Image(1000, 300, m => m.SetTo(Scalar.All(255)));
        var outputs = new List<ITaskOutput>();

        // The region lies at (100, 50) inside a blank 1000x300 picture, so the reported boxes must
        // be shifted by that offset into picture coordinates.
        task.Process(picture, new[] { Drawn.Frame(region, new System.Drawing.Rectangle(100, 50, 800, 160)) }, outputs);

        var items = Assert.Single(Assert.IsType<BarcodeReaderTaskOutput>(Assert.Single(outputs)).Regions).Items;
        Assert.Equal(new[] { "RULE-BASE QR", "RULE-128" }, items.Select(i => i.Text));
        var qr = items[0].Rect;
        // The QR is drawn at (20, 20) in the region, so its box must start 120 to 140 px into the
        // picture, which leaves room for the quiet zone.
        Assert.InRange(qr.X, 100 + 20, 100 + 20 + 20);
        Assert.InRange(qr.Right, 100 + 120, 100 + 140);
        Assert.InRange(qr.Y, 50 + 20, 50 + 20 + 20);
        // The Code 128 item comes back as an empty box at the region's origin, so only the QR
        // carries a located rectangle.
        Assert.Equal(new System.Drawing.Rectangle(100, 50, 0, 0), items[1].Rect);
    }

    /// <summary>A hit on a finishing reader ends the list; a miss never does; boxes read on a shrunk copy are scaled back.</summary>
    [Theory]
    [InlineData(null, true, false, "RULE-BASE QR")]
    [InlineData(null, false, false, "RULE-BASE QR|RULE-128")]
    [InlineData(null, true, true, "RULE-BASE QR")]
    [InlineData(2, false, false, "RULE-BASE QR|RULE-128")]
    public void ReadersRunInTurnUntilAFinishingOneReads(int? resize, bool isFinish, bool leadingMiss, string texts)
    {
        using var image = Codes();

        var output = (BarcodeReaderOutputData)Readers(resize, isFinish, leadingMiss).Process(new BarcodeReaderInputData(image));

        // Texts come in reader order, QR first. When the readers are finishing, the QR hit stops
        // the list before Code 128 runs.
        Assert.Equal(texts, string.Join("|", output.BarcodeDecodeOutputs.Select(o => o.Text)));
        var qr = output.BarcodeDecodeOutputs[0];
        Assert.Equal(Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader.Decoder.BarcodeType.Qr, qr.BarcodeType);
        // When reading ran on a shrunk copy, the QR box must still land at 20 to 40 on the
        // original scale.
        Assert.InRange(qr.BoundingBox.X, 20, 40);
        Assert.InRange(qr.BoundingBox.Width, 80, 120);
    }
}
