/*
 * Registers the license wizard view with the container so that region navigation can find it.
 */
using Belsarel.VI.App.Common.Components.Prism.Views;
using Prism.Ioc;
using Prism.Modularity;

namespace Belsarel.VI.App.Common.Components.Prism
{
    /// <summary>共通コンポーネントのビューを登録するモジュール。</summary>
    public class PrismModule : IModule
    {
        /// <summary>ナビゲーション用のビューを登録します。</summary>
        /// <param name="containerRegistry">登録先のコンテナ。</param>
        public void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // The view is registered under its type name by default, so navigation requests must
            // use that name.
            containerRegistry.RegisterForNavigation<LicenseWizardContentView>();
        }
    }
}
