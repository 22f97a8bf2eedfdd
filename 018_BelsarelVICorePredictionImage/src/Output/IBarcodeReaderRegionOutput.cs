/*
 * Barcode reader region whose items are text-bearing bounding boxes, held in a mutable list.
 */
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface IBarcodeReaderRegionOutput : IRegionOutput
{
    IList<ITextBoundingBox> Items { get; }
}
