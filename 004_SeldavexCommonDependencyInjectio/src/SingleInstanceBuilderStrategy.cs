using Unity;
using Unity.Builder;
using Unity.Lifetime;
using Unity.Strategies;

namespace Seldavex.Common.DependencyInjectionTools
{
	internal class SingleInstanceBuilderStrategy : BuilderStrategy
	{
		private readonly IUnityContainer unityContainer;

		public SingleInstanceBuilderStrategy(IUnityContainer unityContainer)
		{
			this.unityContainer = unityContainer;
		}

		public override void PostBuildUp(ref BuilderContext context)
		{
			// The first type built under a registration type is pinned as an instance, so later
			// resolves return that same object. The container does not dispose it: what was built is
			// disposed by the auto-dispose strategy, once.
			if (!this.unityContainer.IsRegistered(context.RegistrationType))
				unityContainer.RegisterInstance(context.RegistrationType, null, context.Existing, new ExternallyControlledLifetimeManager());

			base.PostBuildUp(ref context);
		}
	}
}
