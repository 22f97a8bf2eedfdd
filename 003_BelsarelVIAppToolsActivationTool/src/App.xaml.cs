/*
 * Starts the WPF app through Prism with Unity: it registers one shared resource reader, adds one
 * module to the module catalog, and resolves the main window from the container as the shell.
 */
using System.Windows;
using Belsarel.VI.App.Common;
using Belsarel.VI.App.Common.Components;
using Belsarel.VI.App.Common.Components.Prism;
using Belsarel.VI.App.Tools.ActivationTool.Views;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Unity;

namespace Belsarel.VI.App.Tools.ActivationTool;

public partial class App : PrismApplication
{
   protected override Window CreateShell()
   {
      // This runs before the window is resolved, so it happens before MainWindow is constructed.
      ResourceDictionaryInitializer.Initialize();

      return Container.Resolve<MainWindow>();
   }

   protected override IModuleCatalog CreateModuleCatalog()
   {
      var moduleCatalog = base.CreateModuleCatalog();
      moduleCatalog.AddModule<PrismModule>();

      return moduleCatalog;
   }

   protected override void RegisterTypes(IContainerRegistry containerRegistry)
   {
      // The same instance is handed out for every IResourceReader request.
      containerRegistry.RegisterInstance<IResourceReader>(new ResourceDictionaryReader());
   }
}
