using System;
using System.Collections.Generic;
using System.Linq;
using ZALNERO.Common.CommonTools.CollectionTools;
using Unity;
using Unity.Builder;
using Unity.Lifetime;
using Unity.Strategies;
using SystemTrace = System.Diagnostics.Trace;

namespace Seldavex.Common.DependencyInjectionTools
{
	/// <summary>
	/// Tracks every disposable object the container builds so they can all be disposed together
	/// when the strategy itself is disposed.
	/// </summary>
	internal class AutoDisposeBuilderStrategy : BuilderStrategy, IDisposable
	{
		public override void PostBuildUp(ref BuilderContext context)
		{
			if (context.Existing is IDisposable disposable)
			{
				lock (this.disposeList)
				{
					// Objects that a container-controlled registration holds, also when they are
					// handed on under another registration, are disposed by the container; so are those
					// that the single-instance strategy, which runs after this one, pins as instances.
					if (context.Registration?.Get(typeof(LifetimeManager)) is ContainerControlledLifetimeManager ||
					    (!context.Container.IsRegistered(context.RegistrationType) && context.Container.IsRegistered<SingleInstanceBuilderStrategy>()))
						this.containerOwned.Add(disposable);
					else if (!this.containerOwned.Contains(disposable))
						this.disposeList.Add(disposable);
				}
			}
			base.PostBuildUp(ref context);
		}

		private readonly List<IDisposable> disposeList = new List<IDisposable>(70000);
		private readonly HashSet<IDisposable> containerOwned = new HashSet<IDisposable>();

		public void Dispose()
		{
			List<IDisposable> copy;
			lock (this.disposeList)
			{
				// Disposes in reverse build order, so objects built later, which may depend on
				// earlier ones, go first; one failing Dispose is traced and does not stop the
				// rest.
				copy = this.disposeList.AllNotNull().Distinct().ToList();
				copy.Reverse();
				this.disposeList.Clear();
			}

			foreach (var disposable in copy)
			{
				try
				{
					disposable.Dispose();
				}
				catch (Exception e)
				{
					SystemTrace.WriteLine(e.ToString());
				}
			}
		}
	}
}
