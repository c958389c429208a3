using Unity.Resolution;

namespace Seldavex.Common.DependencyInjectionTools
{
	/// <summary>
	/// Makes a dependency of type T resolve to null.
	/// </summary>
	public class NullOverride<T> : DependencyOverride<T>
	{
		public NullOverride() : base(null)
		{
		}
	}
}
