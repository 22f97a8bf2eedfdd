namespace Belsarel.VI.Core.Imaging.Sony
{
    /// <summary>
    /// カメラとの接続に使われる機能（ネイティブ側の番号と同じ並び）
    /// </summary>
    public enum WideConnectionType
    {
        /// <summary>
        /// USB 接続
        /// </summary>
        USB = 0,

        /// <summary>
        /// 有線のネットワーク接続
        /// </summary>
        Ethernet = 1
    }
}
