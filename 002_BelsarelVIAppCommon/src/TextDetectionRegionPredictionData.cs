/*
 * Pairs one region of interest with the scored text bounding boxes detected for it, both held as
 * plain settable properties with no validation or copying.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.Output;

namespace Belsarel.VI.App.Common
{
    [SuppressMessage("Style", "IDE0079:不要な抑制を削除します")]
    [SuppressMessage("ReSharper", "UnusedType.Global")]
    [SuppressMessage("ReSharper", "MemberCanBePrivate.Global")]
    public class TextDetectionRegionPredictionData
    {
        private IBoundingBox _roi;
        private IReadOnlyList<IScoredTextBoundingBox> _items;
        
        public IBoundingBox ROI
        {
            get => _roi;
            set => _roi = value;
        }
        public IReadOnlyList<IScoredTextBoundingBox> Items
        {
            get => _items;
            set => _items = value;
        }
    }
}
