namespace Belsarel.VI.App.Common.Components.Model.Licensing
{
    /// <summary>ライセンスウィザードの設定。</summary>
    public class LicenseConfig
    {
        /// <summary>試用を許可するかどうかを取得及び設定します。</summary>
        public bool AllowTrial { get; set; }

        /// <summary>設定が有効かどうかを取得及び設定します。</summary>
        public bool IsValid { get; set; }

        /// <summary>ウィザードで行う操作を取得及び設定します。</summary>
        public LicenseAction Action { get; set; }
    }
}
