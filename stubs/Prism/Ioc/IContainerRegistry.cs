// Stand-in for Prism's Prism.Ioc.IContainerRegistry (with Prism.Wpf's RegisterForNavigation).
namespace Prism.Ioc
{
    /// <summary>Registers types with the container.</summary>
    public interface IContainerRegistry
    {
        void RegisterInstance<TInterface>(TInterface instance);

        /// <summary>Registers a view so that region navigation finds it by name (the type's name by default).</summary>
        void RegisterForNavigation<TView>(string name = null);
    }
}
