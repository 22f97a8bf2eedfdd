/*
 * Barcode reader task output, listing its region outputs in a mutable list.
 */
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface IBarcodeReaderTaskOutput : ITaskOutput
{
    IList<IBarcodeReaderRegionOutput> Regions { get; }
}
