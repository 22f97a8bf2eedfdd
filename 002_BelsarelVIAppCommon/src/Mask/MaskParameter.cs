/*
 * Holds the settings shared by every mask kind and exposes them to data-contract serialization
 * under camel-case names. Each subclass passes its own MaskType to the protected constructor and
 * supplies CreateMaskProcessor, so callers can get a processor for the concrete kind through this
 * base type. MaskType has a protected setter, so only this class and its subclasses can change the
 * kind after construction.
 */
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using System;

namespace Belsarel.VI.App.Common.Mask
{
    /// <summary>
    /// マスクパラメータ
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public abstract class MaskParameter : IMaskParameter
    {
        #region プロパティ

        /// <summary>
        /// マスク種類
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "maskType")]
        public MaskType MaskType { get; protected set; }

        /// <summary>
        /// カテゴリ名
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "className")]
        public string ClassName { get; set; }

        /// <summary>
        /// マスク画像の色
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "maskColor")]
        public MaskColor MaskColor { get; set; }

        /// <summary>
        /// 継承するかどうか
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "isInherit")]
        public bool IsInherit { get; set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="maskType">マスク種類</param>
        /// <param name="className">カテゴリ名</param>
        /// <param name="maskColor">マスク画像の色</param>
        /// <param name="isInherit">継承するかどうか</param>
        protected MaskParameter(MaskType maskType, string className, MaskColor maskColor, bool isInherit)
        {
            // パラメータの初期化
            MaskType = maskType;
            // No check is made here, so a null category name is stored as given and is copied to
            // the processor by the subclasses' CreateMaskProcessor.
            ClassName = className;
            MaskColor = maskColor;
            IsInherit = isInherit;
        }
        #endregion

        /// <summary>
        /// マスクプロセッサを作成する
        /// </summary>
        /// <returns>マスクプロセッサ</returns>
        public abstract IMaskProcessor CreateMaskProcessor();
    }
}
