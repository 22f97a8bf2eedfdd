/*
 * Runs the list's image-processing steps in order on a clone of the input image and returns the
 * untouched input together with the processed result. An optional mask is inverted once. After
 * each step the inverted mask is used to paste the pre-step snapshot back; after a Resize step the
 * mask is resized to follow the image instead. CreateInputData builds from a preprocessed buffer
 * the input that Process expects.
 */
using System;
using Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using Belsarel.VI.Core.Data;
using Belsarel.VI.Core.Logging;


namespace Belsarel.VI.Core.Prediction.Image.RuleBase.ImageProcessing
{
    /// <summary>
    /// 画像処理データリストクラス
    /// </summary>
    [Serializable]
    [DataContract]
    public class ImageProcessingDataList : RuleBaseDataList
    {

        #region Processing

        /// <summary>
        /// 画像処理データリストの画像処理を実行する
        /// </summary>
        /// <param name="ruleBaseInputData">入力データ</param>
        /// <param name="startNumber">処理番号の開始番号(初期値: int.MinValue)</param>
        /// <param name="endNumber">処理番号の終了番号(初期値: int.MaxValue)</param>
        /// <returns>出力データ</returns>
        public override IRuleBaseOutputData Process(IRuleBaseInputData ruleBaseInputData, int startNumber = int.MinValue, int endNumber = int.MaxValue)
        {
            var data = ruleBaseInputData as ImageProcessingInputData;

            // Input of any other type yields null rather than an exception.
            if (data == null)
                return null;

            // Works on a clone, so data.Image stays unchanged: it is returned as the original and
            // also serves as the reference channel count below.
            var image = data.Image.Clone();

            try
            {
                using (var maskNotImage = data.MaskImage?.CreateBitwiseNotImage())
                {
                    // CurrentIndex counts every entry, skipped ones included; it starts at -1
                    // because it is incremented before each entry is examined.
                    CurrentIndex = -1;
                    foreach (var rbd in RuleBaseDatas)
                    {
                        CurrentIndex++;

                        var ipd = rbd as ImageProcessingData;
                        // The number range is inclusive. With the defaults every step runs; with
                        // startNumber 2 and endNumber 3, only steps numbered 2 or 3 run.
                        if (ipd == null || ipd.Number < startNumber || ipd.Number > endNumber || ipd.ImageProcessingMethod == ImageProcessingMethod.Input)
                            continue;

                        // A snapshot is taken only when a mask exists. Without a mask,
                        // previousImage is null, which using accepts, and each step simply runs
                        // and moves on.
                        using (var previousImage = maskNotImage != null ? image.Clone() : null)
                        {
                            ipd.ImageProcessing.Process(image);

                            if (maskNotImage == null)
                                continue;

                            //リサイズはマスク画像もリサイズを行う
                            if (ipd.ImageProcessingMethod == ImageProcessingMethod.Resize)
                            {
                                // After a resize the snapshot no longer matches the image size, so
                                // nothing is pasted. Instead the mask is resized with
                                // nearest-neighbour sampling, which creates no new in-between mask
                                // values.
                                if (image.Width != maskNotImage.Width || image.Height != maskNotImage.Height)
                                    maskNotImage.Resize(image.Width, image.Height, ResizeMode.Nearest);

                                continue;
                            }

                            // The paste needs the image and the snapshot to have the same channel
                            // count, and this check runs only when a mask exists. A step that left
                            // one channel, such as grayscale on a 3-channel input, is converted
                            // back to the input's count. Any other change is logged, then throws,
                            // and the catch below logs it again.
                            if (image.ChannelNum != data.Image.ChannelNum)
                            {
                                if (image.ChannelNum == 1)
                                {
                                    image.ConvertChannel(data.Image.ChannelNum);
                                }
                                else
                                {
                                    LogManager.Logger.Error("サポートされていない色成分の変更が行われました");
                                    throw new Exception();
                                }
                            }

                            //マスク部分は上書きする
                            image.PasteImage(previousImage, maskNotImage);
                        }
                    }

                    return new ImageProcessingOutputData(data.Image, image);
                }
            }
            catch (Exception ex)
            {
                LogManager.Logger.Error("画像処理中に例外が発生しました", ex);
                throw;
            }
        }

        #endregion

        #region CreateInputData

        /// <summary>
        /// 指定の前処理済み画像バッファから画像処理用の入力データを作成する
        /// </summary>
        /// <param name="processingImageBuffer">前処理済み画像バッファ</param>
        /// <returns>画像処理用の入力データ</returns>
        public override IRuleBaseInputData CreateInputData(ProcessingImageBuffer processingImageBuffer)
        {
            if (processingImageBuffer == null)
                throw new ArgumentNullException(nameof(processingImageBuffer));

            // The mask is passed only when the buffer reports IsMasked, so an unused mask never
            // reaches Process.
            return new ImageProcessingInputData(processingImageBuffer.Image, processingImageBuffer.IsMasked ? processingImageBuffer.MaskImage : null);
        }

        #endregion

    }
}
