using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    /// <summary>
    /// Histogram of one luminance classification, keyed by color channel.
    /// </summary>
    [Serializable]
    [DataContract]
    public class HistogramOutput : IHistogramOutput
    {
        [DataMember(Name = "histogramType")]
        public HistogramType HistogramType { get; private set; }

        [DataMember(Name = "histogramDictionary")]
        private Dictionary<HistogramColorType, byte[]> _HistogramDictionary = new Dictionary<HistogramColorType, byte[]>();

        public IDictionary<HistogramColorType, byte[]> HistogramDictionary => _HistogramDictionary;

        public HistogramOutput()
        {
        }

        /// <summary>
        /// Copies the histogram, so the output stays valid after the classifier data is disposed.
        /// </summary>
        public HistogramOutput(IHistogram histogram)
        {
            HistogramType = histogram.HistogramType;
            _HistogramDictionary = histogram.HistogramDictionary.ToDictionary(a => a.Key, a => a.Value?.ToArray());
        }
    }
}
