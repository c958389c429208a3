// Stand-in for more of the maker's Seldavex.Common.HardwareTools.Handlers (library not in this repository): typed
// values that a DI container hands to screens, and the companies whose products the devices are.
namespace Seldavex.Common.HardwareTools.Handlers
{
    /// <summary>A value of type T under its own type, so that a container can tell such values apart.</summary>
    public abstract class HandlerBase<T>
    {
        private readonly T value;

        protected HandlerBase(T value)
        {
            this.value = value;
        }

        public static implicit operator T(HandlerBase<T> handler) => handler.value;
    }

    public enum CompanyId
    {
        Unknown,
        Ixsalix,
        Evrovex,
        Dratelio,
        ValbeLia
    }
}
