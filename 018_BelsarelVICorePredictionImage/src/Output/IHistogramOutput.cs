/*
 * Histogram result: its HistogramType plus one byte array for each HistogramColorType key.
 */
using Belsarel.VI.Core.Data;
using System.Collections.Generic;

namespace Belsarel.VI.Core.Prediction.Image.Output;

public interface IHistogramOutput
{
    HistogramType HistogramType { get; }

    IDictionary<HistogramColorType, byte[]> HistogramDictionary { get; }
}
