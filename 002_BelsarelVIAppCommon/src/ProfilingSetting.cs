using System;

namespace Belsarel.VI.App.Common
{
    /// <summary>
    /// プロジェクトのプロファイル設定
    /// </summary>
    [Serializable]
    [System.Runtime.Serialization.DataContract]
    public class ProfilingSetting
    {
        /// <summary>
        /// プロファイルを行うかを取得または設定する。
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "isEnabled")]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// プロファイル出力をプロジェクトを閉じるときに行うかを取得または設定する。
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "IsOutputAtExit")]
        public bool IsOutputAtExit { get; set; }
    }
}
