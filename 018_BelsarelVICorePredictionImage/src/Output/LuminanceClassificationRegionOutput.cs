/*
 * Holds the classification results for one region of a luminance task. It adds a list of class
 * outputs and a set of histograms keyed by histogram type to the inherited ROI. Both collections
 * start empty and are returned by reference, so callers fill them in place.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Data;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    [Serializable]
    [DataContract]
    [KnownType(typeof(ClassificationClassOutput))]
    [KnownType(typeof(HistogramOutput))]
    public class LuminanceClassificationRegionOutput : RegionOutput, IClassificationRegionOutput
    {
        [DataMember(Name = "classes")]
        private IList<IClassificationClassOutput> _Classes = new List<IClassificationClassOutput>();

        [DataMember(Name = "histograms")]
        private IDictionary<HistogramType, IHistogramOutput> _Histograms = new Dictionary<HistogramType, IHistogramOutput>();

        public IList<IClassificationClassOutput> Classes => _Classes;

        public IDictionary<HistogramType, IHistogramOutput> Histograms => _Histograms;
    }
}
