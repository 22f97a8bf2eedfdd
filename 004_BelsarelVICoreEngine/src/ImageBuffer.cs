/*
 * Turns a list of same-sized images into one contiguous unmanaged block of pixel data. The
 * constructor first checks the sizes and, if ImageSizeCalculater proposes other dimensions, stores
 * cropped copies of every image and keeps the crop region. It then copies each image, from the
 * adjusted set if any, otherwise the originals, into CoTaskMem memory one after another; 3-channel
 * images are reordered into planes 2, 1, 0. The size properties and CropImage describe that
 * adjusted set, and Dispose releases the block and the cropped copies.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Engine;
using Belsarel.VI.Core.Logging;

/// <summary>
/// 图像数据转换器
/// </summary>
internal class ImageBuffer : IDisposable
{
    /// <summary>
    /// Supplied by the caller and never disposed here.
    /// </summary>
    private readonly IReadOnlyList<IImage> originalImages;
    private IntPtr mPtr = IntPtr.Zero;
    /// <summary>
    /// Filled only when resizing is needed; these copies are owned and disposed by this instance.
    /// </summary>
    private List<IImage> adjustedImages = [];
    #region
    /// <summary>
    /// 获取图像数据指针
    /// </summary>
    public IntPtr DataPointer
    {
        // Zero before allocation and again after Dispose.
        get => mPtr;
        private set => mPtr = value;
    }
    /// <summary>
    /// 图像宽度
    /// </summary>
    public int Width => adjustedImages.Any() ? adjustedImages[0].Width : originalImages[0].Width;
    /// <summary>
    /// 图像高度
    /// </summary>
    public int Height => adjustedImages.Any() ? adjustedImages[0].Height : originalImages[0].Height;
    /// <summary>
    /// 通道数
    /// </summary>
    public int Channels => adjustedImages.Any() ? adjustedImages[0].ChannelNum : originalImages[0].ChannelNum;
    /// <summary>
    /// 图像位深
    /// </summary>
    public int BitDepth => adjustedImages.Any() ? adjustedImages[0].ElemSize1 * 8 : originalImages[0].ElemSize1 * 8;
    #endregion
    #region 可访问图像
    /// <summary>
    /// 获取可访问的只读图像列表
    /// </summary>
    private IReadOnlyList<IImage> accessibleImages => 
        adjustedImages.Any() ? adjustedImages : originalImages;
    #endregion

    /// <summary>
    /// 图像有效区
    /// </summary>
    private Rectangle? validRegion = null;

    #region 构造
    /// <summary>
    /// 创建新的图像数据转换器实例
    /// </summary>
    /// <param name="images"></param>
    /// <exception cref="ArgumentNullException"></exception>
    public ImageBuffer(IReadOnlyList<IImage> images)
    {
        // Adjusting must come first, because the copy step reads accessibleImages and its
        // DataSize, which depend on adjustedImages.
        originalImages = images ?? throw new ArgumentNullException(nameof(images));
        AdjustImageSize();
        InitializeImageData();
    }
    #endregion

    #region 公共方法
    /// <summary>
    /// 剪裁图像
    /// </summary>
    /// <param name="image"></param>
    /// <returns></returns>
    /// <exception cref="ArgumentNullException"></exception>
    public IImage? CropImage(IImage image)
    {
        if (image is null) throw new ArgumentNullException(nameof(image));

        // validRegion is set only when AdjustImageSize cropped the images, so with unchanged sizes
        // this returns null.
        if (!validRegion.HasValue) return null;

        return image.Crop(validRegion.Value.X, validRegion.Value.Y, validRegion.Value.Width, validRegion.Value.Height);
    }
    #endregion
    #region 私有方法
    /// <summary>
    /// 处理图像宽高数据
    /// </summary>
    private void AdjustImageSize()
    {
        // An empty list is rejected here, so later reads of index 0 always have an image.
        if (!originalImages.Any()) throw new InvalidOperationException("The provided image list is empty.");

        var sizeHelper = new ImageSizeCalculater();

        int newWidth = originalImages[0].Width;
        int newHeight = originalImages[0].Height;

        // 检查是否存在与其他图像大小不一致
        if (originalImages.Where(i => i.Width != newWidth).Any() ||
            originalImages.Where(i => i.Height != newHeight).Any())
        {
            // Every image must match the first one's width and height, which lets one crop region
            // and one DataSize serve the whole batch.
            throw new InvalidOperationException("批量算法中图像尺寸不一致");
        }

        // 截取图像
        var tryResizeWidth = sizeHelper.AdjustSize(newWidth, true);
        var tryResizeHeight = sizeHelper.AdjustSize(newHeight, true);
        if (newWidth != tryResizeWidth || newHeight != tryResizeHeight)
        {
            LogManager.Logger.Information("尝试将图片调整为" + tryResizeWidth + "*" + tryResizeHeight, null, false);
        }
        else
        {
            // If both dimensions stay the same, nothing is cropped, adjustedImages stays empty and
            // validRegion stays null.
            return;
        }
        foreach (var i in originalImages)
        {
            IImage? cloneImage = null;
            try
            {
                var x = sizeHelper.AdjustImage(i);
                // Only the first image's region is kept and reused by CropImage.
                if (!validRegion.HasValue)
                    validRegion = x.Value.Value;
                adjustedImages.Add(x.Value.Key);
            }
            catch (Exception e)
            {
                LogManager.Logger.Error("裁剪尘点、坏点数据时出错：", e, false);
                cloneImage?.Dispose();
                throw;
            }
        }
    }
    /// <summary>
    /// 初始化图像数据
    /// </summary>
    private void InitializeImageData()
    {
        // 计算所需内存大小
        DataPointer = Marshal.AllocCoTaskMem(accessibleImages[0].DataSize * accessibleImages.Count);

        // 复制数据
        int offset = 0;
        // The block holds first DataSize times Count bytes, with each image written at a running
        // offset; for example, three 1000-byte images land at offsets 0, 1000 and 2000.
        foreach (var i in accessibleImages)
        {
            if (i.ChannelNum == 3)
            {
                // 执行通道转置
                IList<IImage>? channels = null;
                try
                {
                    // Split gives one image per channel; they are written in reverse order to form
                    // planar data. For a 24-byte image with 8-byte planes, bytes 0–7 come from
                    // channel 2, 8–15 from channel 1 and 16–23 from channel 0.
                    channels = i.Split();
                    var channelOffset = 0;
                    var tempData = new byte[i.DataSize];

                    Marshal.Copy(channels[2].Data, tempData, channelOffset, channels[2].DataSize);
                    channelOffset += channels[2].DataSize;
                    Marshal.Copy(channels[1].Data, tempData, channelOffset, channels[1].DataSize);
                    channelOffset += channels[1].DataSize;
                    Marshal.Copy(channels[0].Data, tempData, channelOffset, channels[0].DataSize);

                    // 使用原始Marshal.Copy方式将数据复制到非托管内存中
                    Marshal.Copy(tempData, 0, DataPointer + offset, i.DataSize);
                    offset += i.DataSize;
                }
                finally
                {
                    // The split channel images are temporary and are released even when a copy
                    // throws.
                    if (channels is not null)
                        foreach (var channel in channels)
                            channel.Dispose();
                }
            }
            else
            {
                // Other channel counts are copied unchanged, staged through a managed array.
                var tempData = new byte[i.DataSize];
                Marshal.Copy(i.Data, tempData, 0, i.DataSize);
                Marshal.Copy(tempData, 0, DataPointer + offset, i.DataSize);
                offset += i.DataSize;
            }
        }
    }
    #endregion

    #region 资源管理
    bool disposedValue;
    protected virtual void Dispose(bool disposing)
    {
        if (!disposedValue)
        {
            if (disposing)
            {
                // Only the cropped copies are disposed; the original images stay with the caller.
                foreach (var i in adjustedImages)
                    i?.Dispose();
                adjustedImages.Clear();
            }
            // 释放非托管资源
            if (DataPointer != IntPtr.Zero)
            {
                Marshal.FreeCoTaskMem(DataPointer);
                DataPointer = IntPtr.Zero;
            }

            disposedValue = true;
        }
    }

    ~ImageBuffer()
    {
        // The finalizer path frees only the unmanaged block, because the managed images may
        // already be finalized.
        Dispose(disposing: false);
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
    #endregion
}
