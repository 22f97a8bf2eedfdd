// Stand-in for Prism's Prism.Ioc.IContainerProvider.
namespace Prism.Ioc
{
    /// <summary>Resolves types from the container.</summary>
    public interface IContainerProvider
    {
        T Resolve<T>();

        object Resolve(Type type, string name = null);
    }
}
