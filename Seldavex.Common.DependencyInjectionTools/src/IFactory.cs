/*
 * Generic contract for producing a T on demand through Resolve.
 */
namespace Seldavex.Common.DependencyInjectionTools
{
    public interface IFactory<T>
    {
        T Resolve();
    }
}
