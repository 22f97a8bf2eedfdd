using Belsarel.VI.Core.Prediction.Image.Preprocessing;

namespace Belsarel.VI.App.Common.Mask
{
    /// <summary>
    /// マスク処理設定インターフェイスです。
    /// </summary>
    public interface IMaskParameter
    {
        /// <summary>
        /// マスク種別を取得します。
        /// </summary>
        MaskType MaskType { get; }

        /// <summary>
        /// クラス名を取得します。
        /// </summary>
        string ClassName { get; }

        /// <summary>
        /// マスクカラーを取得または設定します。
        /// </summary>
        MaskColor MaskColor { get; set; }

        /// <summary>
        /// 継承したクラスなのかを表す値を取得します。
        /// </summary>
        bool IsInherit { get; }

        /// <summary>
        /// マスク処理に設定された情報から、マスクプロセッサーを生成します。
        /// </summary>
        IMaskProcessor CreateMaskProcessor();
    }
}
