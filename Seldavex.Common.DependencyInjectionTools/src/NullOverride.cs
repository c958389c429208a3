using Unity.Resolution;

namespace Seldavex.Common.DependencyInjectionTools
{
	/// <summary>
	/// Makes a dependency of type T resolve to null.
	/// override that supplies null for every dependency of the specified type when resolving from a container
	/// </summary>
	/// <typeparam name="T">type of the dependency being overridden</typeparam>
	public class NullOverride<T> : DependencyOverride<T>
	{
		/// <summary>
		/// creates an override whose value for the dependency type is null
		/// </summary>
		public NullOverride() : base(null)
		{
		}
	}
}
