/*
 * Pins each object the container builds for an unregistered type as that type's instance, so later
 * resolves reuse it.
 */
using Unity;
using Unity.Builder;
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
			// Registered types are left alone and keep their own lifetimes.
			if (!this.unityContainer.IsRegistered(context.RegistrationType))
				unityContainer.RegisterInstance(context.RegistrationType, context.Existing);

			base.PostBuildUp(ref context);
		}
	}
}
