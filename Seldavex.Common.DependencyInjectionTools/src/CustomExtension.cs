using Unity;
using Unity.Builder;
using Unity.Extension;
using Unity.Strategies;

namespace Seldavex.Common.DependencyInjectionTools
{
	internal class CustomExtension : UnityContainerExtension
	{
		private readonly BuilderStrategy builderStrategy;

		public CustomExtension(BuilderStrategy builderStrategy)
		{
			this.builderStrategy = builderStrategy;
		}

		protected override void Initialize()
		{
			// Registers the strategy as an instance under its own type so it can be resolved later;
			// the container may then dispose it with itself.
			this.Context.Container.RegisterInstance(this.builderStrategy.GetType(), this.builderStrategy);
			this.Context.Strategies.Add(this.builderStrategy, UnityBuildStage.Lifetime);
		}
	}
}
