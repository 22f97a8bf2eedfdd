using System.Runtime.Serialization;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// 自動再接続設定に関するクラスです。
    /// </summary>
    [Serializable, DataContract]
    public class AutoReconnectSettings
    {
        #region プロパティ

        /// <summary>
        /// 自動再接続が有効であるか否かを取得、または設定します。
        /// </summary>
        [DataMember(Name = "isEnabled")]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// 切断から再接続を試行する最大時間を取得、または設定します。
        /// </summary>
        [DataMember(Name = "reconnectTimeout")]
        public TimeSpan ReconnectTimeout { get; set; } = TimeSpan.Zero;

        #endregion
    }
}
