/*
 * Holds the license key that the view binds to and sends it to LicenseManager.Register when
 * RegisterCommand runs. The outcome is reported through Message. Navigation supplies the wizard
 * settings under the key "config". Each registration attempt replaces any earlier message with its
 * success text or its exception text.
 */
using System.Windows.Input;
using Belsarel.VI.App.Common.Components.Model.Licensing;
using Belsarel.VI.Core.Licensing;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;

namespace Belsarel.VI.App.Common.Components.Prism.ViewModels
{
    /// <summary>ライセンスウィザードのビューモデル。入力されたライセンスキーを登録し、その結果を表示します。</summary>
    public class LicenseWizardContentViewModel : BindableBase, INavigationAware
    {
        private string licenseKey;

        private string message;

        /// <summary>コンストラクタ。</summary>
        public LicenseWizardContentViewModel()
        {
            // The shown DelegateCommand can always execute, so registering is possible even with
            // an empty or null key.
            this.RegisterCommand = new DelegateCommand(this.OnRegister);
        }

        /// <summary>ナビゲーションで渡されたウィザードの設定を取得します。</summary>
        public LicenseConfig Config { get; private set; }

        /// <summary>入力されたライセンスキーを取得及び設定します。</summary>
        public string LicenseKey
        {
            get => this.licenseKey;
            // SetProperty raises PropertyChanged only when the value actually changes.
            set => this.SetProperty(ref this.licenseKey, value);
        }

        /// <summary>登録結果のメッセージを取得します。</summary>
        public string Message
        {
            get => this.message;
            private set => this.SetProperty(ref this.message, value);
        }

        /// <summary>ライセンスキーを登録するコマンドを取得します。</summary>
        public ICommand RegisterCommand { get; }

        /// <summary>ナビゲーションのパラメータ "config" からウィザードの設定を受け取ります。</summary>
        /// <param name="navigationContext">ナビゲーションの情報。</param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Config is overwritten on every navigation to this view, so it holds the most recent
            // caller's settings.
            this.Config = navigationContext.Parameters.GetValue<LicenseConfig>("config");
        }

        /// <summary>Command Event 取扱メソッド (RegisterCommand)。</summary>
        private async void OnRegister()
        {
            try
            {
                // The shown LicenseManager.Register always returns a faulted task, so this await
                // throws and the catch branch sets Message.
                await LicenseManager.Register(this.LicenseKey);
                this.Message = "The license was registered.";
            }
            catch (Exception e)
            {
                // Any exception becomes the message text instead of leaving this async void
                // handler, where no caller could catch it.
                this.Message = e.Message;
            }
        }
    }
}
