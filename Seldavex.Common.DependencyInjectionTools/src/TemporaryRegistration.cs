/*
 * Registers an instance or a singleton of T for as long as this object lives.
 */
using System;
using Unity;

namespace Seldavex.Common.DependencyInjectionTools
{
	public sealed class TemporaryRegistration<T> : IDisposable where T : class
	{
		private readonly IUnityContainer unityContainer;

		public TemporaryRegistration(IUnityContainer unityContainer, T instance)
		{
			this.unityContainer = unityContainer;
			this.unityContainer.RegisterInstance(instance);
		}

		public TemporaryRegistration(IUnityContainer unityContainer)
		{
			this.unityContainer = unityContainer;
			this.unityContainer.RegisterSingleton<T>();
		}

		public void Dispose()
		{
			// Disposing replaces the registration with a null instance instead of removing it.
			this.unityContainer.RegisterInstance<T>(null);
		}
	}
}
