/*
 * Drives the activation tool's main window through a fake region manager. Rendering the window
 * must open the licence wizard in register mode with trials off, and registering a key must end in
 * the licence client's refusal message. The fake region passes navigation parameters straight to
 * one wizard view model, so the test can inspect what the window sent.
 */
using Belsarel.VI.App.Common.Components.Model.Licensing;
using Belsarel.VI.App.Common.Components.Prism.ViewModels;
using Belsarel.VI.App.Tools.ActivationTool.ViewModels;
using Belsarel.VI.Core.Licensing;
using Prism.Regions;

namespace Belsarel.VI.Tests.ActivationTool;

// LicenseManager's loaded file is process-wide: run apart from the runtime-loading tests that read it.
[CollectionDefinition(nameof(MainWindowViewModelTests), DisableParallelization = true)]
[Collection(nameof(MainWindowViewModelTests))]
public class MainWindowViewModelTests
{
    /// <summary>Navigates as the region does: the wizard's view model receives the parameters.</summary>
    private sealed class WizardRegion : IRegionManager
    {
        /// <summary>
        /// One wizard instance lasts the whole test, so the configuration set during navigation is
        /// what RegisterCommand later works on.
        /// </summary>
        public readonly LicenseWizardContentViewModel Wizard = new();
        public (string Region, string Source) Navigated;

        /// <summary>
        /// Only this overload does anything: it records the region and view name, then calls
        /// OnNavigatedTo the way a real region does after loading the view.
        /// </summary>
        public void RequestNavigate(string regionName, string source, NavigationParameters navigationParameters)
        {
            Navigated = (regionName, source);
            Wizard.OnNavigatedTo(new NavigationContext(navigationParameters));
        }
    }

    [Fact]
    public void RenderedWindowOpensTheRegisterWizardWhoseKeyTheLicenceClientRefuses()
    {
        var region = new WizardRegion();
        // Executing ContentRenderedCommand with a null parameter is expected to create the app
        // data folder, set the module SKU and navigate, as the four asserts below check.
        new MainWindowViewModel(region).ContentRenderedCommand.Execute(null);

        Assert.True(Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Belsarel", "VI App")));
        Assert.Equal((RegionNames.LicenseWizardContent, "LicenseWizardContentView"), region.Navigated);
        Assert.Equal(Skus.VifjPro, LicenseManager.ModuleSKU);
        Assert.Equal((LicenseAction.Register, false), (region.Wizard.Config.Action, region.Wizard.Config.AllowTrial));

        // The same key text appears in the refusal message asserted below, so changing it means
        // changing that string too.
        region.Wizard.LicenseKey = "ABCD-1234-EFGH";
        region.Wizard.RegisterCommand.Execute(null);

        Assert.Contains("'ABCD-1234-EFGH' was not registered for VifjPro", region.Wizard.Message);
    }
}
