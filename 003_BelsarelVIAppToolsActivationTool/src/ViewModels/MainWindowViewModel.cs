/*
 * When the window's content has rendered, the view model makes sure a folder under the user's
 * local application data exists, loads the license file from it into the static LicenseManager and
 * sets the module SKU. It then navigates the license wizard region to its content view, passing a
 * registration configuration as navigation parameters. Any exception along the way is logged and
 * not rethrown.
 */
using System;
using System.Windows.Input;

using Prism.Mvvm;
using Prism.Commands;
using Prism.Regions;
using Prism.Services.Dialogs;

using Belsarel.VI.App.Common.Components.Model.Licensing;
using Belsarel.VI.App.Common.Components.Prism.ViewModels;

using Belsarel.VI.Core.Licensing;
using Belsarel.VI.Core.Logging;

namespace Belsarel.VI.App.Tools.ActivationTool.ViewModels
{
    public class MainWindowViewModel
    {
        /// <summary>OnContentRendered Command の登録に使用されるプロパティを取得及び設定します。</summary>
        /// <value>OnContentRendered Command の登録に使用されるプロパティ。</value>
        public ICommand ContentRenderedCommand { get; private set; }

        /// <summary>リージョンのコンテンツを変更するマネージャを取得及び設定します。</summary>
        /// <value>リージョンのコンテンツを変更するマネージャ。</value>
        private IRegionManager regionManager;

        /// <summary>コンストラクタ。</summary>
        /// <param name="regionManager">リージョンのコンテンツを変更するマネージャ。</param>
        public MainWindowViewModel(IRegionManager regionManager)
        {
            this.regionManager = regionManager;

            // Wrapping the handler in a DelegateCommand lets the view invoke it through
            // ContentRenderedCommand.
            this.ContentRenderedCommand = new DelegateCommand(this.OnContentRenderedApplication);
        }

        /// <summary>Command Event 取扱メソッド (ContentRenderedCommand)。</summary>
        private void OnContentRenderedApplication()
        {
            try
            {
                var folderPath = System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "Belsarel",
                    "VI App");

                // The folder is created first so that the license file load below has a directory
                // to work in.
                if (!System.IO.Directory.Exists(folderPath))
                {
                    System.IO.Directory.CreateDirectory(folderPath);
                }

                LicenseManager.LoadFile(folderPath, "license.mllf", "license.mllf");
                LicenseManager.ModuleSKU = Skus.VifjPro;

                var licenseConfig = new LicenseConfig();
                // The configuration asks for registration only: no trial, and the license marked
                // valid.
                licenseConfig.AllowTrial = false;
                licenseConfig.IsValid = true;
                licenseConfig.Action = LicenseAction.Register;

                var licenseWizardContentParameters = new DialogParameters();
                // The configuration travels to the target view under the key "config".
                licenseWizardContentParameters.Add("config", licenseConfig);

                this.regionManager.RequestNavigate(RegionNames.LicenseWizardContent, "LicenseWizardContentView", licenseWizardContentParameters);
            }
            catch (Exception e)
            {
                // A failure is only logged, so the window stays open without wizard content.
                LogManager.Logger.Error("No label license wizard open failed.", e);
            }
        }
    }
}
