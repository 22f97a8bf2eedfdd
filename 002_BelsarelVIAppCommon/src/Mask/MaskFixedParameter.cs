/*
 * Describes a mask whose shape comes from an image file and turns it into a fixed-mask processor.
 * The base class keeps the kind, category name, color and inherit flag, and CreateMaskProcessor
 * builds a new processor from them and the path on each call. The image path is marked to be
 * ignored by data-contract serialization, so after a data-contract round trip only the base
 * members come back and the path is null.
 */
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using System;

namespace Belsarel.VI.App.Common.Mask
{
    /// <summary>
    /// 固定マスクパラメータ
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class MaskFixedParameter : MaskParameter
    {

        /// <summary>
        /// マスク画像画像ファイルパス
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public string MaskFixedImagePath { get; set; }
        #region コンストラクタ

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="className">カテゴリ名</param>
        /// <param name="maskColor">マスク画像の色</param>
        /// <param name="isInherit">継承するかどうか</param>
        /// <param name="maskFixedImagePath">マスク画像画像ファイルパス</param>
        public MaskFixedParameter(string className, MaskColor maskColor, bool isInherit, string maskFixedImagePath)
            :base(MaskType.Fixed, className, maskColor, isInherit)
        {
            // パラメータの初期化
            MaskFixedImagePath = maskFixedImagePath;
        }
        #endregion

        /// <summary>
        /// マスクプロセッサを作成する
        /// </summary>
        /// <returns>マスクプロセッサ</returns>
        public override IMaskProcessor CreateMaskProcessor()
        {
            // 初期化
            MaskFixedProcessor maskFixedProcessor;

            // マスクプロセッサの作成
            maskFixedProcessor = new MaskFixedProcessor(MaskFixedImagePath, IsInherit);
            // ClassName and MaskColor are assigned after construction because the processor's
            // constructor here takes only the path and the inherit flag.
            maskFixedProcessor.ClassName = ClassName;
            maskFixedProcessor.MaskColor = MaskColor;
            maskFixedProcessor.IsInherit = IsInherit;

            // 戻り値
            return maskFixedProcessor;
        }
    }
}
