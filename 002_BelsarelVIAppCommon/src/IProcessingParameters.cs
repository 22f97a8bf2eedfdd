namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// 画像処理設定を示すインターフェイスです。
    /// </summary>
    public interface IProcessingParameters
    {
        /// <summary>
        /// タスクタイプを取得します。
        /// </summary>
        TaskType TaskType { get; }
    }
}
