/*
 * Holds the barcode rule's configured readers and runs them over one image. Each BarcodeReaderData
 * pairs a method tag and a number with a reader instance. BarcodeReaderDataList.Process walks
 * RuleBaseDatas in order, calls each eligible reader on the same image and gathers the non-null
 * outputs into one BarcodeReaderOutputData. CreateInputData builds the input that Process expects
 * from a processing buffer.
 */
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader
{
    /// <summary>
    /// The data contract serializer can restore the BarcodeReader property only as one of these
    /// listed concrete types, so each new reader class must be added here.
    /// </summary>
    [System.Serializable]
    [DataContract]
    [KnownType(typeof(QrReader))]
    [KnownType(typeof(DataMatrixReader))]
    [KnownType(typeof(AztecReader))]
    [KnownType(typeof(MaxiReader))]
    [KnownType(typeof(Pdf417Reader))]
    [KnownType(typeof(Ean8Reader))]
    [KnownType(typeof(Ean13Reader))]
    [KnownType(typeof(Code39Reader))]
    [KnownType(typeof(Code93Reader))]
    [KnownType(typeof(Code128Reader))]
    [KnownType(typeof(ItfReader))]
    [KnownType(typeof(CodaBarReader))]
    [KnownType(typeof(UpcAReader))]
    [KnownType(typeof(UpcEReader))]
    public class BarcodeReaderData : RuleBaseData
    {
        private BarcodeReaderMethod _BarcodeReaderMethod;
        [DataMember(Name = "barcodeReaderMethod")]
        public BarcodeReaderMethod BarcodeReaderMethod
        {
            get => _BarcodeReaderMethod;
            set => _BarcodeReaderMethod = value;
        }
        private IBarcodeReader _BarcodeReader;
        [DataMember(Name = "barcodeReader")]
        public IBarcodeReader BarcodeReader
        {
            get => _BarcodeReader;
            set => _BarcodeReader = value;
        }

        public BarcodeReaderData(BarcodeReaderMethod barcodeReaderMethod, IBarcodeReader barcodeReader, int number) : base(RuleBaseType.BarcodeReader, number)
        {
            BarcodeReaderMethod = barcodeReaderMethod;
            BarcodeReader = barcodeReader;
        }
    }



    [System.Serializable]
    [DataContract]
    public class BarcodeReaderDataList : RuleBaseDataList
    {
        /// <summary>
        /// startNumber and endNumber are inclusive bounds on Number, and the defaults admit every
        /// entry. Input of any other type returns null rather than throwing.
        /// </summary>
        public override IRuleBaseOutputData Process(IRuleBaseInputData ruleBaseInputData, int startNumber = int.MinValue, int endNumber = int.MaxValue)
        {
            if (ruleBaseInputData is not BarcodeReaderInputData inputData)
            {
                return null;
            }

            var originalImage = inputData.Image;
            var results = new List<Decoder.BarcodeDecodeOutput>();
            // CurrentIndex counts every entry, skipped ones included, so it holds the position in
            // RuleBaseDatas of the entry last reached. If a reader throws, it still points at that
            // entry.
            CurrentIndex = -1;

            try
            {
                foreach (var ruleBaseData in RuleBaseDatas)
                {
                    CurrentIndex += 1;

                    // Entries outside the number range, and entries whose method is Input, are
                    // never decoded here.
                    if (ruleBaseData is not BarcodeReaderData barcodeReaderData || barcodeReaderData.Number < startNumber || barcodeReaderData.Number > endNumber || barcodeReaderData.BarcodeReaderMethod == BarcodeReaderMethod.Input)
                    {
                        continue;
                    }
                    var result = barcodeReaderData.BarcodeReader.Process(originalImage);
                    if (result is not null)
                    {
                        results.Add(result);
                        // IsFinish stops the scan only after a reader has produced a result; a
                        // null result lets the next reader try. E.g. A (IsFinish, null), B
                        // (IsFinish, hit), C: B's output is kept and C never runs.
                        if (barcodeReaderData.BarcodeReader.IsFinish)
                        {
                            break;
                        }
                    }
                }
                // An empty or fully skipped list still returns output, with an empty result list.
                return new BarcodeReaderOutputData(originalImage, results);
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error(nameof(BarcodeReaderDataList), ex);
                throw;
            }
        }

        public override IRuleBaseInputData? CreateInputData(ProcessingImageBuffer processingImageBuffer)
        {
            if (processingImageBuffer is null)
            {
                throw new ArgumentNullException(nameof(processingImageBuffer));
            }
            return new BarcodeReaderInputData(processingImageBuffer.Image);
        }
    }

}
