/*
 * Code-behind for the license wizard view; its layout comes from its XAML.
 */
using System.Windows.Controls;

namespace Belsarel.VI.App.Common.Components.Prism.Views
{
    /// <summary>ライセンスウィザードの内容。</summary>
    public partial class LicenseWizardContentView : UserControl
    {
        /// <summary>コンストラクタ。</summary>
        public LicenseWizardContentView()
        {
            // This call must come first so that the elements defined in XAML exist.
            InitializeComponent();
        }
    }
}
