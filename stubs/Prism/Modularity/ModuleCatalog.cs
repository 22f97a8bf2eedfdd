// Stand-in for Prism's Prism.Modularity.ModuleCatalog.
namespace Prism.Modularity
{
    /// <summary>Holds the module types in the order they were added.</summary>
    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<Type> modules = new List<Type>();

        public IEnumerable<Type> Modules => modules;

        public IModuleCatalog AddModule<T>() where T : IModule
        {
            modules.Add(typeof(T));
            return this;
        }
    }
}
