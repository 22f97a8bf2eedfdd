// Stand-in for Prism's Prism.Unity.PrismApplication: the start-up of a Prism application.
using System.Windows;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;

namespace Prism.Unity
{
    /// <summary>
    /// On start-up builds the container, registers the application's and the modules' types,
    /// then creates and shows the shell.
    /// </summary>
    public abstract class PrismApplication : Application
    {
        public IContainerProvider Container { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var container = new UnityContainerExtension();
            Container = container;
            container.RegisterInstance<IContainerProvider>(container);
            container.RegisterInstance<IRegionManager>(new RegionManager(container));
            ViewModelLocator.SetDefaultViewModelFactory(type => container.Resolve(type));
            RegisterTypes(container);
            foreach (var moduleType in CreateModuleCatalog().Modules)
            {
                ((IModule)container.Resolve(moduleType)).RegisterTypes(container);
            }
            MainWindow = CreateShell();
            MainWindow.Show();
        }

        protected abstract Window CreateShell();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected virtual IModuleCatalog CreateModuleCatalog() => new ModuleCatalog();
    }
}
