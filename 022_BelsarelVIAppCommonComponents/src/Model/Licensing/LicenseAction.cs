namespace Belsarel.VI.App.Common.Components.Model.Licensing
{
    /// <summary>ライセンスウィザードで行う操作。</summary>
    public enum LicenseAction
    {
        /// <summary>ライセンスキーを登録する。</summary>
        Register,
    }
}
