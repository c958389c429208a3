/*
 * Resolves types from a container and adds a fixed set of resolver overrides, given at
 * construction, to every resolve.
 */
using System.Linq;
using Unity;
using Unity.Resolution;

namespace Seldavex.Common.DependencyInjectionTools
{
	public class CustomResolver
	{
		private readonly IUnityContainer unityContainer;
		private readonly ResolverOverride[] resolverOverrides;

		public CustomResolver(IUnityContainer unityContainer, ResolverOverride[] resolverOverrides)
		{
			this.unityContainer = unityContainer;
			this.resolverOverrides = resolverOverrides;
		}

		public T Resolve<T>(params ResolverOverride[] customOverrides)
		{
			// The fixed overrides come before the per-call ones in the array that is passed to the
			// container.
			return this.unityContainer.Resolve<T>(this.resolverOverrides.Concat(customOverrides).ToArray());
		}

		public T ResolveOverrideSpecific<T, TParameter>(TParameter parameterValue)
		{
			return this.Resolve<T>(new DependencyOverride<TParameter>(parameterValue));
		}
	}
}
