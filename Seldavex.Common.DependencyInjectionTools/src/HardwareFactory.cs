/*
 * Wraps a container made with the default extensions and records which registered types are public
 * and which are single instances. Each registration method adds a container registration and
 * appends the type to publicTypes, singleInstanceTypes, both or neither. CreateSingleTypes builds
 * the recorded single instances up front. PublicResolve serves only types recorded as public,
 * while PrivateResolve serves whatever the container has registered. The reflection-based methods
 * turn runtime type pairs into calls of the generic registration methods by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavex.Common.DependencyInjectionTools.Extentions;
using ZALNERO.Common.CommonTools;
using ZALNERO.Common.CommonTools.ReflectionTools;
using Unity;
using Unity.Injection;
using Unity.Lifetime;
using Unity.Resolution;

namespace Seldavex.Common.DependencyInjectionTools
{
	public class HardwareFactory
	{
		/// <summary>
		/// Uses the defaults of CreateContainer, so single-instance pinning and disposable tracking
		/// are both on.
		/// </summary>
		public IUnityContainer UnityContainer { get; } = ContainerFactory.CreateContainer();
		private readonly ResolverOverride[] resolverOverrides;

		public HardwareFactory(params ResolverOverride[] resolverOverrides)
		{
			this.resolverOverrides = resolverOverrides;

			// Registering the factory itself lets resolved classes take it as a dependency;
			// CustomResolver becomes a single instance built with this container and the same
			// overrides.
			this.UnityContainer.RegisterInstance(this);
			this.UnityContainer.RegisterType(typeof(CustomResolver), new ContainerControlledLifetimeManager(), new InjectionConstructor(this.UnityContainer, resolverOverrides));
		}

		public void RegisterSingleType<TInterface, TClass>() where TClass : TInterface
		{
			this.RegisterSingleTypeInternal<TInterface, TClass>();
			this.publicTypes.Add(typeof(TInterface));
			this.singleInstanceTypes.Add(typeof(TInterface));
		}

		public void RegisterInstance<T>(T instance) => this.RegisterInstance(typeof(T), instance);

		public void RegisterInstance(Type type, object instance)
		{
			this.UnityContainer.RegisterInstance(type, instance);
			this.publicTypes.Add(type);
			this.singleInstanceTypes.Add(type);
		}

		public void RegisterNull<T>()
		{
			var type = typeof(T);
			// The cast gives the generic overload a null typed as T, so T is registered to resolve
			// to null.
			this.UnityContainer.RegisterInstance((T)(object)null);
			this.publicTypes.Add(type);
			this.singleInstanceTypes.Add(type);
		}

		public void RegisterSingleFactory<T>(Func<IUnityContainer, T> factoryFunc)
		{
			this.UnityContainer.RegisterFactory<T>(container => factoryFunc(container), new ContainerControlledLifetimeManager());
			var type = typeof(T);
			this.publicTypes.Add(type);
			this.singleInstanceTypes.Add(type);
		}

		public void RegisterPrivateSingleType<TClass>()
		{
			this.UnityContainer.RegisterType<TClass>(new ContainerControlledLifetimeManager());
			this.singleInstanceTypes.Add(typeof(TClass));
		}

		public void RegisterPrivateInstance<T>(T instance)
		{
			this.UnityContainer.RegisterInstance(instance);
			this.singleInstanceTypes.Add(typeof(T));
		}

		public void RegisterPrivateSingleType<TInterface, TClass>() where TClass : TInterface
		{
			this.RegisterSingleTypeInternal<TInterface, TClass>();
			this.singleInstanceTypes.Add(typeof(TInterface));
		}

		public void RegisterPrivateMultiType<TInterface, TClass>() where TClass : TInterface
		{
			this.RegisterMultiTypeInternal<TInterface, TClass>();
		}

		public void RegisterPrivateSingleFactory<T>(Func<T> factoryFunc)
		{
			this.UnityContainer.RegisterSingleFactory(factoryFunc);
			this.singleInstanceTypes.Add(typeof(T));
		}

		public void RegisterPrivateSingleFactory<T>(Func<IUnityContainer, T> factoryFunc)
		{
			this.UnityContainer.RegisterFactory<T>(container => factoryFunc(container), new ContainerControlledLifetimeManager());
			this.singleInstanceTypes.Add(typeof(T));
		}
		
		public void RegisterMultiType<TInterface, TClass>() where TClass : TInterface
		{
			this.RegisterMultiTypeInternal<TInterface, TClass>();
			this.publicTypes.Add(typeof(TInterface));
		}

		/// <summary>
		/// Resolves each listed type in registration order with the stored overrides and drops the
		/// result, so single instances are created now rather than on first use; a type listed
		/// twice is resolved again.
		/// </summary>
		public virtual void CreateSingleTypes()
		{
			foreach (var type in this.singleInstanceTypes)
				this.UnityContainer.Resolve(type, this.resolverOverrides);
		}

		/// <summary>
		/// A registered IFactory&lt;T&gt; takes priority over T itself; if neither is registered,
		/// default(T), such as null for an interface, is returned without calling the container.
		/// </summary>
		public T PrivateResolve<T>()
		{
			if (this.UnityContainer.IsRegistered<IFactory<T>>())
				return this.Resolve<IFactory<T>>().Resolve();

			if (!this.UnityContainer.IsRegistered<T>())
				return default(T);

			return this.Resolve<T>();
		}

		/// <summary>
		/// Same order as PrivateResolve but checks publicTypes instead of the container; e.g. after
		/// RegisterPrivateSingleType&lt;IFoo, Foo&gt;, PublicResolve&lt;IFoo&gt;() returns null.
		/// </summary>
		public T PublicResolve<T>()
		{
			if (this.publicTypes.Contains(typeof(IFactory<T>)))
				return this.Resolve<IFactory<T>>().Resolve();

			if (!this.publicTypes.Contains(typeof(T)))
				return default(T);

			return this.Resolve<T>();
		}

		public T Resolve<T>()
		{
			return this.UnityContainer.Resolve<T>(this.resolverOverrides);
		}

		/// <summary>
		/// types[0] is the interface and types[1] the class; further elements are ignored and a
		/// shorter array throws.
		/// </summary>
		public void MapInterfaceClassMulti(Type[] types) => ReflectionHelper.CallGeneric(this, nameof(this.RegisterMultiType), new[] { types[0], types[1] });

		public void MapInterfaceClassSingle(Type[] types) => ReflectionHelper.CallGeneric(this, nameof(this.RegisterSingleType), new[] { types[0], types[1] });

		/// <summary>
		/// Passes each map's interface and class types to the method named by registerMethodName,
		/// which needs exactly those two type parameters.
		/// </summary>
		public void RegisterAll(string registerMethodName, IEnumerable<TypeMap> types)
		{
			foreach (var interfaceMap in types)
				ReflectionHelper.CallGeneric(this, registerMethodName, new[] { interfaceMap.InterfaceType, interfaceMap.ClassType });
		}

		private readonly List<Type> singleInstanceTypes = new List<Type>();
		private readonly List<Type> publicTypes = new List<Type>();

		public void RegisterPrivateTypes(params ITypeMaps[] typeMaps)
		{
			foreach (var interfaceMap in typeMaps.SelectManyTypeMaps(maps => maps.GetSingleTypes()).AppendTargetMaps())
				ReflectionHelper.CallGeneric(this, nameof(this.RegisterPrivateSingleType), new[] { interfaceMap.InterfaceType, interfaceMap.ClassType });

			foreach (var interfaceMap in typeMaps.SelectManyTypeMaps(maps => maps.GetMultiTypes()).AppendTargetMaps())
				ReflectionHelper.CallGeneric(this, nameof(this.RegisterPrivateMultiType), new[] { interfaceMap.InterfaceType, interfaceMap.ClassType });
		}

		public void RegisterPublicTypes(params ITypeMaps[] typeMaps)
		{
			foreach (var interfaceMap in typeMaps.SelectManyTypeMaps(maps => maps.GetSingleTypes()).AppendTargetMaps())
				ReflectionHelper.CallGeneric(this, nameof(this.RegisterSingleType), new[] { interfaceMap.InterfaceType, interfaceMap.ClassType });

			foreach (var interfaceMap in typeMaps.SelectManyTypeMaps(maps => maps.GetMultiTypes()).AppendTargetMaps())
				ReflectionHelper.CallGeneric(this, nameof(this.RegisterMultiType), new[] { interfaceMap.InterfaceType, interfaceMap.ClassType });
		}

		/// <summary>
		/// The class always gets a container-controlled registration; a distinct interface is bound
		/// to a transient factory that resolves the class, so caching lives on the class: for IFoo
		/// and Foo, Resolve&lt;IFoo&gt;() and Resolve&lt;Foo&gt;() give the same Foo.
		/// </summary>
		private void RegisterSingleTypeInternal<TInterface, TClass>() where TClass : TInterface
		{
			if (typeof(TInterface) == typeof(TClass))
			{
				this.UnityContainer.RegisterType<TClass>(new ContainerControlledLifetimeManager());
				return;
			}

			this.UnityContainer.RegisterType<TClass>(new ContainerControlledLifetimeManager());
			this.UnityContainer.RegisterFactory<TInterface>(container => container.Resolve<TClass>(), new TransientLifetimeManager());
		}

		/// <summary>
		/// Transient: every resolve builds a new instance; when interface and class are the same,
		/// only the class is registered.
		/// </summary>
		private void RegisterMultiTypeInternal<TInterface, TClass>() where TClass : TInterface
		{
			if (typeof(TInterface) == typeof(TClass))
			{
				this.UnityContainer.RegisterType<TClass>(new TransientLifetimeManager());
				return;
			}

			this.UnityContainer.RegisterType<TInterface, TClass>(new TransientLifetimeManager());
		}
	}
}
