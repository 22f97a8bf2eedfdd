/*
 * Keeps a process-wide reference count per buffer image, so an image shared by several processing
 * buffers is disposed only when the last of them releases it. Calls to AddReference and Release
 * are expected in pairs. Both methods take one shared lock, so they can be called from several
 * threads.
 */
namespace Belsarel.VI.Core.Prediction.Image.Preprocessing
{
    using System;
    using System.Collections.Generic;

    using Belsarel.VI.Core.Data;

    /// <summary>
    /// 画像加工用バッファ管理クラス
    /// </summary>
    internal static class ProcessingImageBufferHelper
    {
        private static object lockObj_ = new object();
        /// <summary>
        /// Keyed by the image object; an entry exists only while its count is above zero.
        /// </summary>
        private static Dictionary<IImage, int> referenceCountDictionary_ = new Dictionary<IImage, int>();

        /// <summary>
        /// 参照アップ処理
        /// </summary>
        /// <param name="processingImageBuffer">画像加工用バッファのパラメータ</param>
        public static void AddReference(ProcessingImageBuffer processingImageBuffer)
        {
            if (processingImageBuffer == null)
            {
                throw new ArgumentNullException(nameof(processingImageBuffer));
            }

            lock (lockObj_)
            {
                // The first reference registers the image with a count of 1, and later ones
                // increment it. A null Image makes the dictionary throw.
                if (referenceCountDictionary_.ContainsKey(processingImageBuffer.Image))
                {
                    referenceCountDictionary_[processingImageBuffer.Image]++;
                    return;
                }

                referenceCountDictionary_.Add(processingImageBuffer.Image, 1);
            }
        }

        /// <summary>
        /// 参照減少処理
        /// </summary>
        /// <param name="processingImageBuffer">画像加工用バッファのパラメータ</param>
        public static void Release(ProcessingImageBuffer processingImageBuffer)
        {
            if (processingImageBuffer == null)
            {
                throw new ArgumentNullException(nameof(processingImageBuffer));
            }

            lock (lockObj_)
            {
                // Releasing an image that was never registered does nothing.
                if (referenceCountDictionary_.ContainsKey(processingImageBuffer.Image))
                {
                    referenceCountDictionary_[processingImageBuffer.Image]--;
                    // Example: two AddReference calls followed by two Release calls dispose the
                    // image on the second Release. The entry is removed, so a third Release finds
                    // nothing.
                    if (referenceCountDictionary_[processingImageBuffer.Image] <= 0)
                    {
                        referenceCountDictionary_.Remove(processingImageBuffer.Image);

                        // Only buffers flagged DisposableImage dispose the image; otherwise it is
                        // simply dropped from the count.
                        if (processingImageBuffer.DisposableImage)
                        {
                            processingImageBuffer.Image.Dispose();
                        }
                    }
                }
            }
        }
    }
}
