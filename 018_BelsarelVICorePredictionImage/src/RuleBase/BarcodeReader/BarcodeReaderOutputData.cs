/*
 * Holds the result of a barcode-reading rule, which is the input image plus the list of decode
 * outputs, tagged with the BarcodeReader rule type. Clone builds a new instance, and Dispose only
 * records that disposal happened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader.Decoder;

namespace Belsarel.VI.Core.Prediction.Image.RuleBase.BarcodeReader;

public class BarcodeReaderOutputData :
    IRuleBaseOutputData
{
    private IImage _inputImage;
    private List<BarcodeDecodeOutput> _barcodeDecodeOutputs;
    private readonly RuleBaseType _ruleBaseType;

    /// <inheritdoc />
    public RuleBaseType RuleBaseType => _ruleBaseType;

    /// <inheritdoc />
    public IImage InputImage { get => _inputImage; set => _inputImage = value; }

    public List<BarcodeDecodeOutput> BarcodeDecodeOutputs { get => _barcodeDecodeOutputs; private set => _barcodeDecodeOutputs = value; }

    public BarcodeReaderOutputData(IImage inputImage, List<BarcodeDecodeOutput> barcodeDecodeOutputs)
    {
        _ruleBaseType = RuleBaseType.BarcodeReader;
        this._inputImage = inputImage;
        this._barcodeDecodeOutputs = barcodeDecodeOutputs;
    }
    
    
    /// <summary>
    /// 深拷贝
    /// </summary>
    public IImageProcessingOutput Clone()
    {
        // The image reference is passed on as is, while each decode output is cloned. Null entries
        // stay null, so the new list keeps the same length and order.
        return new BarcodeReaderOutputData(_inputImage,
            _barcodeDecodeOutputs.Select(a => a?.Clone()).ToList());
    }

    private bool _isDisposed;

    /// <summary>
    /// 子类重写此方法实现资源释放
    /// </summary>
    /// <param name="disposing">true:同时释放托管和非托管资源
    /// false:仅释放非托管资源</param>
    protected virtual void Dispose(bool disposing)
    {
        // Only a flag is kept, so a second Dispose call returns at once and does no further work.
        if (_isDisposed)
        {
            return;
        }
        _isDisposed = true;
    }
    public void Dispose()
    {
        Dispose(true);// 主动释放
        GC.SuppressFinalize(this);// 通知垃圾回收器不再调用对象终结器
    }
}
