/*
 * Creates a Unity container, by default with two extensions: one registers each newly built
 * unregistered type as an instance, and the other collects disposable built objects for later
 * disposal.
 */
using Seldavex.Common.DependencyInjectionTools.Extentions;
using Unity;
using Unity.Injection;
using Unity.Lifetime;

namespace Seldavex.Common.DependencyInjectionTools
{
	public static class ContainerFactory
	{
		public static IUnityContainer CreateContainer(bool useSingleInstances = true, bool autoDispose = true)
		{
			var container = new UnityContainer();
			if (useSingleInstances)
				container.AddExtension(new CustomExtension(new SingleInstanceBuilderStrategy(container)));
			if (autoDispose)
				container.AddExtension(new CustomExtension(new AutoDisposeBuilderStrategy()));
			return container;
		}
	}
}
