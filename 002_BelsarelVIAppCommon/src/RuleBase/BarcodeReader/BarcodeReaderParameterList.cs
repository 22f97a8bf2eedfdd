/*
 * Converts between the serializable per-symbology barcode reader parameter objects and the core
 * BarcodeReaderData entries, each of which carries a constructed reader instance.
 * CreateRuleBaseDataList walks the parameter list held by the base class. For each recognised
 * parameter type it builds a reader from ResizeSize and IsFinish, then wraps it in a data entry
 * tagged with the matching BarcodeReaderMethod and the parameter's Number. DataToParameter runs
 * the reverse direction and rebuilds a parameter list from a data list. The two switches have to
 * be kept in step, because a type handled in one but not the other is dropped with no error in
 * that direction. The KnownType attributes let a DataContract serializer write and read the
 * concrete parameter subclasses held in the list, so each new parameter class also needs an entry
 * there.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Belsarel.VI.Core.Prediction.Image.RuleBase;
using Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader;

namespace Belsarel.VI.App.Common.RuleBase.BarcodeReader
{
    /// <summary>
    /// バーコードリーダのルールベース一覧パラメータクラスです。
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(InputBarcodeReaderParameter))]
    [KnownType(typeof(QrReaderParameter))]
    [KnownType(typeof(DataMatrixReaderParameter))]
    [KnownType(typeof(AztecReaderParameter))]
    [KnownType(typeof(MaxiReaderParameter))]
    [KnownType(typeof(Pdf417ReaderParameter))]
    [KnownType(typeof(Ean8ReaderParameter))]
    [KnownType(typeof(Ean13ReaderParameter))]
    [KnownType(typeof(Code39ReaderParameter))]
    [KnownType(typeof(Code93ReaderParameter))]
    [KnownType(typeof(Code128ReaderParameter))]
    [KnownType(typeof(ItfReaderParameter))]
    [KnownType(typeof(CodaBarReaderParameter))]
    [KnownType(typeof(UpcAReaderParameter))]
    [KnownType(typeof(UpcEReaderParameter))]
    public class BarcodeReaderParameterList : RuleBaseParameterList
    {
        /// <summary>
        /// バーコードリーダのルールベース一覧パラメータクラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="barcodeReaderParameters">バーコードリーダのルールベースパラメータ一覧</param>
        public BarcodeReaderParameterList(IReadOnlyList<BarcodeReaderParameter> barcodeReaderParameters) : base(RuleBaseType.BarcodeReader, barcodeReaderParameters) { }

        /// <summary>
        /// ルールベースが保有するデータの一覧を作成します。
        /// </summary>
        /// <param name="taskData">タスクデータ</param>
        public override IRuleBaseDataList CreateRuleBaseDataList(TaskData taskData)
        {
            // The result is always a fresh list, so an empty parameter list yields an empty data
            // list rather than null.
            BarcodeReaderDataList barcodeReaderDataList = new BarcodeReaderDataList();
            // Entries are appended in the order of RuleBaseParameters, so each data entry keeps
            // the same relative position as the parameter it came from.
            foreach (var para in RuleBaseParameters)
            {
                // Type-pattern cases are tried from the top and the first match wins. A subclass
                // of a listed parameter type must therefore appear above its base. There is no
                // default case, so a parameter of any other type adds nothing, and the returned
                // list can then be shorter than RuleBaseParameters.
                switch (para)
                {
                    // The input method has no reader object; only its method tag and Number are
                    // stored.
                    case InputBarcodeReaderParameter inputBarcodeReaderParameter:
                        // The reader slot is null here, and DataToParameter relies on that null to
                        // recognise this entry as the input method when converting back.
                        BarcodeReaderData barcodeReaderData = new BarcodeReaderData(BarcodeReaderMethod.Input, null, inputBarcodeReaderParameter.Number);
                        barcodeReaderDataList.Add(barcodeReaderData);
                        break;
                    // Every non-input case follows the same three steps: build the symbology's
                    // reader, tag the entry with its method, and add it.
                    case QrReaderParameter qrReaderParameter:
                        // For example, a QrReaderParameter with Number 2, ResizeSize 640 and
                        // IsFinish true becomes a BarcodeReaderData tagged Qr, holding a QrReader
                        // built from 640 and true, with number 2. A null ResizeSize is passed
                        // through to the reader unchanged.
                        barcodeReaderData = new BarcodeReaderData(BarcodeReaderMethod.Qr, new QrReader(qrReaderParameter.ResizeSize, qrReaderParameter.IsFinish), qrReaderParameter.Number);
                        barcodeReaderDataList.Add(barcodeReaderData);
                        break;
                    case DataMatrixReaderParameter dataMatrixReaderParameter:
                        barcodeReaderData = new BarcodeReaderData(BarcodeReaderMethod.DataMatrix, new DataMatrixReader(dataMatrixReaderParameter.ResizeSize, dataMatrixReaderParameter.IsFinish), dataMatrixReaderParameter.Number);
                        barcodeReaderDataList.Add(barcodeReaderData);
                        break;
                    case AztecReaderParameter aztecReaderParameter:
                        barcodeReaderData = new BarcodeReaderData(BarcodeReaderMethod.Aztec, new AztecReader(aztecReaderParameter.ResizeSize, aztecReaderParameter.IsFinish), aztecReaderParameter.Number);
                        barcodeReaderDataList.Add(barcodeReaderData);
                        break;
                    case MaxiReaderParameter maxiReaderParameter:
                        barcodeReaderData = new BarcodeReaderData(BarcodeReaderMethod.Maxi, new MaxiReader(maxiReaderParameter.ResizeSize, maxiReaderParameter.IsFinish), maxiReaderParameter.Number);
                        barcodeReaderDataList.Add(barcodeReaderData);
                        break;
                    case Pdf417ReaderParameter pdf417ReaderParameter:
                        barcodeReaderData = new BarcodeReaderData(BarcodeReaderMethod.Pdf417, new Pdf417Reader(pdf417ReaderParameter.ResizeSize, pdf417ReaderParameter.IsFinish), pdf417ReaderParameter.Number);
                        barcodeReaderDataList.Add(barcodeReaderData);
                        break;
                    case Ean8ReaderParameter ean8ReaderParameter:
                        barcodeReaderData = new BarcodeReaderData(BarcodeReaderMethod.Ean8, new Ean8Reader(ean8ReaderParameter.ResizeSize, ean8ReaderParameter.IsFinish), ean8ReaderParameter.Number);
                        barcodeReaderDataList.Add(barcodeReaderData);
                        break;
                    case Ean13ReaderParameter ean13ReaderParameter:
                        barcodeReaderData = new BarcodeReaderData(BarcodeReaderMethod.Ean13, new Ean13Reader(ean13ReaderParameter.ResizeSize, ean13ReaderParameter.IsFinish), ean13ReaderParameter.Number);
                        barcodeReaderDataList.Add(barcodeReaderData);
                        break;
                    case Code39ReaderParameter code39ReaderParameter:
                        barcodeReaderData = new BarcodeReaderData(BarcodeReaderMethod.Code39, new Code39Reader(code39ReaderParameter.ResizeSize, code39ReaderParameter.IsFinish), code39ReaderParameter.Number);
                        barcodeReaderDataList.Add(barcodeReaderData);
                        break;
                    case Code93ReaderParameter code93ReaderParameter:
                        barcodeReaderData = new BarcodeReaderData(BarcodeReaderMethod.Code93, new Code93Reader(code93ReaderParameter.ResizeSize, code93ReaderParameter.IsFinish), code93ReaderParameter.Number);
                        barcodeReaderDataList.Add(barcodeReaderData);
                        break;
                    case Code128ReaderParameter code128ReaderParameter:
                        barcodeReaderData = new BarcodeReaderData(BarcodeReaderMethod.Code128, new Code128Reader(code128ReaderParameter.ResizeSize, code128ReaderParameter.IsFinish), code128ReaderParameter.Number);
                        barcodeReaderDataList.Add(barcodeReaderData);
                        break;
                    case ItfReaderParameter itfReaderParameter:
                        barcodeReaderData = new BarcodeReaderData(BarcodeReaderMethod.Itf, new ItfReader(itfReaderParameter.ResizeSize, itfReaderParameter.IsFinish), itfReaderParameter.Number);
                        barcodeReaderDataList.Add(barcodeReaderData);
                        break;
                    case CodaBarReaderParameter codaBarReaderParameter:
                        barcodeReaderData = new BarcodeReaderData(BarcodeReaderMethod.CodaBar, new CodaBarReader(codaBarReaderParameter.ResizeSize, codaBarReaderParameter.IsFinish), codaBarReaderParameter.Number);
                        barcodeReaderDataList.Add(barcodeReaderData);
                        break;
                    case UpcAReaderParameter upcAReaderParameter:
                        barcodeReaderData = new BarcodeReaderData(BarcodeReaderMethod.UpcA, new UpcAReader(upcAReaderParameter.ResizeSize, upcAReaderParameter.IsFinish), upcAReaderParameter.Number);
                        barcodeReaderDataList.Add(barcodeReaderData);
                        break;
                    case UpcEReaderParameter upcEReaderParameter:
                        barcodeReaderData = new BarcodeReaderData(BarcodeReaderMethod.UpcE, new UpcEReader(upcEReaderParameter.ResizeSize, upcEReaderParameter.IsFinish), upcEReaderParameter.Number);
                        barcodeReaderDataList.Add(barcodeReaderData);
                        break;
                }
            }
            // The concrete list is returned through the IRuleBaseDataList interface that the base
            // class declares.
            return barcodeReaderDataList;
        }

        /// <summary>
        /// Static inverse of CreateRuleBaseDataList. It builds a new parameter list from data
        /// entries whose readers were created elsewhere, reading ResizeSize and IsFinish back off
        /// each reader object.
        /// </summary>
        public static BarcodeReaderParameterList DataToParameter(BarcodeReaderDataList barcodeReaderDataList)
        {
            // A null list is rejected up front, while an empty list passes and produces a
            // parameter list with no entries.
            if (barcodeReaderDataList == null) throw new ArgumentNullException(nameof(barcodeReaderDataList));
            List<BarcodeReaderParameter> barcodeReaderParameters = new List<BarcodeReaderParameter>();
            // RuleBaseDatas is read in order, so the resulting parameters keep the sequence of the
            // data entries.
            foreach (var data in barcodeReaderDataList.RuleBaseDatas)
            {
                // Entries that are not BarcodeReaderData are skipped without producing a
                // parameter.
                if (data is BarcodeReaderData barcodeReaderData)
                {
                    // バーコードリーダからの生成処理。null の場合はデフォルト
                    if (barcodeReaderData.BarcodeReader == null)
                    {
                        // This is built with the parameterless constructor, so whatever that
                        // constructor sets is used instead of any value from the data entry. The
                        // continue skips the switch, where a null reader would match no type
                        // pattern anyway.
                        barcodeReaderParameters.Add(new InputBarcodeReaderParameter());
                        continue;
                    }
                    // 各バーコードリーダクラスのキャストを行い、パラメータを生成
                    switch (barcodeReaderData.BarcodeReader)
                    {
                        // Number comes from the data entry, while ResizeSize and IsFinish come
                        // from the reader itself. For example, a QrReader holding 640 and true
                        // inside an entry numbered 2 yields QrReaderParameter(2, 640, true).
                        case QrReader qrReader:
                            barcodeReaderParameters.Add(new QrReaderParameter(barcodeReaderData.Number, qrReader.ResizeSize, qrReader.IsFinish));
                            break;
                        case DataMatrixReader dataMatrixReader:
                            barcodeReaderParameters.Add(new DataMatrixReaderParameter(barcodeReaderData.Number, dataMatrixReader.ResizeSize, dataMatrixReader.IsFinish));
                            break;
                        case AztecReader aztecReader:
                            barcodeReaderParameters.Add(new AztecReaderParameter(barcodeReaderData.Number, aztecReader.ResizeSize, aztecReader.IsFinish));
                            break;
                        case MaxiReader maxiReader:
                            barcodeReaderParameters.Add(new MaxiReaderParameter(barcodeReaderData.Number, maxiReader.ResizeSize, maxiReader.IsFinish));
                            break;
                        case Pdf417Reader pdf417Reader:
                            barcodeReaderParameters.Add(new Pdf417ReaderParameter(barcodeReaderData.Number, pdf417Reader.ResizeSize, pdf417Reader.IsFinish));
                            break;
                        case Ean8Reader ean8Reader:
                            barcodeReaderParameters.Add(new Ean8ReaderParameter(barcodeReaderData.Number, ean8Reader.ResizeSize, ean8Reader.IsFinish));
                            break;
                        case Ean13Reader ean13Reader:
                            barcodeReaderParameters.Add(new Ean13ReaderParameter(barcodeReaderData.Number, ean13Reader.ResizeSize, ean13Reader.IsFinish));
                            break;
                        case Code39Reader code39Reader:
                            barcodeReaderParameters.Add(new Code39ReaderParameter(barcodeReaderData.Number, code39Reader.ResizeSize, code39Reader.IsFinish));
                            break;
                        case Code93Reader code93Reader:
                            barcodeReaderParameters.Add(new Code93ReaderParameter(barcodeReaderData.Number, code93Reader.ResizeSize, code93Reader.IsFinish));
                            break;
                        case Code128Reader code128Reader:
                            barcodeReaderParameters.Add(new Code128ReaderParameter(barcodeReaderData.Number, code128Reader.ResizeSize, code128Reader.IsFinish));
                            break;
                        case ItfReader itfReader:
                            barcodeReaderParameters.Add(new ItfReaderParameter(barcodeReaderData.Number, itfReader.ResizeSize, itfReader.IsFinish));
                            break;
                        case CodaBarReader codaBarReader:
                            barcodeReaderParameters.Add(new CodaBarReaderParameter(barcodeReaderData.Number, codaBarReader.ResizeSize, codaBarReader.IsFinish));
                            break;
                        case UpcAReader upcAReader:
                            barcodeReaderParameters.Add(new UpcAReaderParameter(barcodeReaderData.Number, upcAReader.ResizeSize, upcAReader.IsFinish));
                            break;
                        // As in the forward switch, a reader type not listed in any case adds no
                        // parameter and raises no error.
                        case UpcEReader upcEReader:
                            barcodeReaderParameters.Add(new UpcEReaderParameter(barcodeReaderData.Number, upcEReader.ResizeSize, upcEReader.IsFinish));
                            break;
                    }
                }
            }
            // Wrapping goes through the public constructor, which sets the rule type to
            // BarcodeReader.
            return new BarcodeReaderParameterList(barcodeReaderParameters);
        }
    }
}
