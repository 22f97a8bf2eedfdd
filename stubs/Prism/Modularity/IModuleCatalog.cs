// Stand-in for Prism's Prism.Modularity.IModuleCatalog.
namespace Prism.Modularity
{
    /// <summary>The modules the application loads.</summary>
    public interface IModuleCatalog
    {
        IEnumerable<Type> Modules { get; }

        IModuleCatalog AddModule<T>() where T : IModule;
    }
}
