using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belsarel.VI.Core.Prediction.Image.Output
{
    /// <summary>
    /// Task result for barcode reading. It has one entry for each region that was read.
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(BarcodeReaderRegionOutput))]
    public class BarcodeReaderTaskOutput : TaskOutput, IBarcodeReaderTaskOutput
    {
        [DataMember(Name = "regions")]
        private List<IBarcodeReaderRegionOutput> _Regions = new List<IBarcodeReaderRegionOutput>();

        public IList<IBarcodeReaderRegionOutput> Regions => _Regions;

        public BarcodeReaderTaskOutput()
        {
            TaskType = TaskType.BarcodeReader;
        }
    }
}
