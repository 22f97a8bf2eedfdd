/*
 * Describes a mask of the inheritance kind, which carries only a category name and a color. The
 * constructor fixes the kind to Inheritance and the inherit flag to true, and CreateMaskProcessor
 * turns these settings into a new inheritance processor on each call.
 */
using Belsarel.VI.Core.Prediction.Image.Preprocessing;
using System;

namespace Belsarel.VI.App.Common.Mask
{
    /// <summary>
    /// 継承マスクパラメータ
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class MaskInheritanceParameter : MaskParameter
    {
        #region 継承マスクパラメータ

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="className">カテゴリ名</param>
        /// <param name="maskColor">マスク画像の色</param>
        public MaskInheritanceParameter(string className, MaskColor maskColor)
            : base(MaskType.Inheritance, className, maskColor, true)
        {
            // なにもしない
        }
        #endregion

        /// <summary>
        /// マスクプロセッサを作成する
        /// </summary>
        /// <returns>マスクプロセッサ</returns>
        public override IMaskProcessor CreateMaskProcessor()
        {
            // 初期化
            MaskInheritanceProcessor maskInheritanceProcessor;

            // マスクプロセッサの作成
            maskInheritanceProcessor = new MaskInheritanceProcessor();
            maskInheritanceProcessor.ClassName = ClassName;
            maskInheritanceProcessor.MaskColor = MaskColor;
            // The flag is read from the property rather than written as true. A value changed
            // through the public setter after construction is therefore what the processor
            // receives.
            maskInheritanceProcessor.IsInherit = IsInherit;

            // 戻り値
            return maskInheritanceProcessor;
        }
    }
}
