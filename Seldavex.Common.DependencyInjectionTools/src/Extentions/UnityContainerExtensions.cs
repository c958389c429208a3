/*
 * Extension methods over a Unity container that register types and factories with either a
 * transient lifetime (a new object per resolve) or a container-controlled lifetime (one object per
 * container), register null instances, and build the WPF main window. The CreateMainView overloads
 * resolve the window, optionally with resolver overrides and pre-resolved types, and then call
 * SubscribeAutoDispose. That ties the container's lifetime to the window: closing it disposes the
 * auto-dispose strategy, runs AutoDispose.Cleanup and disposes the container, in that order.
 * Temporary registrations are handed back as IDisposable handles that callers scope with using.
 */
using System;
using System.Linq;
using System.Windows;
using ZALNERO.Common.CommonTools;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.Logic.Tools;
using Unity;
using Unity.Injection;
using Unity.Lifetime;
using Unity.Resolution;

namespace Seldavex.Common.DependencyInjectionTools.Extentions
{
    public static class UnityContainerExtensions
    {
        /// <summary>
        /// Resolves the window and hooks its Closed event, so the container and everything it holds
        /// are torn down when this window closes.
        /// </summary>
        public static T CreateMainView<T>(this IUnityContainer unityContainer) where T : Window
        {
            var mainView = unityContainer.Resolve<T>();

            unityContainer.SubscribeAutoDispose(mainView);

            return mainView;
        }

        public static T CreateMainView<T>(this IUnityContainer unityContainer,
                                          System.Collections.Generic.IEnumerable<ResolverOverride> resolverOverrides) where T : Window
        {
            // The overrides apply only to this resolve call and to the dependencies built within
            // it.
            var mainView = unityContainer.Resolve<T>(resolverOverrides.AsArray());

            unityContainer.SubscribeAutoDispose(mainView);

            return mainView;
        }

        public static T CreateMainView<T>(this IUnityContainer unityContainer,
                                          System.Collections.Generic.IEnumerable<ResolverOverride> resolverOverrides,
                                          params Type[] earlyConstructedTypes) where T : Window
        {
            // Converted once so that the same array serves both the early resolves and the main
            // view.
            var overrides = resolverOverrides.AsArray();

            // Each early type is resolved before the window and the result is discarded. A type
            // with a container-controlled lifetime is created and cached now, while a transient
            // one is built and dropped.
            earlyConstructedTypes.ForEach(type => unityContainer.Resolve(type, overrides));

            var mainView = unityContainer.Resolve<T>(overrides);

            unityContainer.SubscribeAutoDispose(mainView);

            return mainView;
        }

        public static void RegisterMultiType<T>(this IUnityContainer unityContainer)
        {
            unityContainer.RegisterMultiType(typeof(T));
        }

        public static void RegisterMultiType(this IUnityContainer unityContainer, Type type)
        {
            unityContainer.RegisterType(type, new TransientLifetimeManager());
        }

        public static void RegisterMultiType<TInterface, TClass>(this IUnityContainer unityContainer) where TClass : TInterface
        {
            unityContainer.RegisterType<TInterface, TClass>(new TransientLifetimeManager());
        }

        public static void RegisterSingleType<T>(this IUnityContainer unityContainer)
        {
            unityContainer.RegisterType<T>(new ContainerControlledLifetimeManager());
        }

        public static void RegisterSingleType<TInterface, TClass>(this IUnityContainer unityContainer) where TClass : TInterface
        {
            // When both type parameters are the same type, the factory below would resolve the
            // type it is registered for. That would call itself, so only the single class
            // registration is made.
            if (typeof(TInterface) == typeof(TClass))
            {
                unityContainer.RegisterType<TClass>(new ContainerControlledLifetimeManager());
                return;
            }

            unityContainer.RegisterType<TClass>(new ContainerControlledLifetimeManager());
            // The interface goes through a transient factory that forwards to the class's
            // singleton registration. Resolving either TInterface or TClass therefore yields the
            // same instance, and no second cached copy exists.
            unityContainer.RegisterFactory<TInterface>(container => container.Resolve<TClass>(), new TransientLifetimeManager());
        }

        public static void RegisterSingleTypes(this IUnityContainer unityContainer, params TypeMap[] typeMaps)
        {
            foreach (var typeMap in typeMaps)
                unityContainer.RegisterType(typeMap.InterfaceType,
                                            typeMap.ClassType,
                                            new ContainerControlledLifetimeManager());
        }

        public static void RegisterMultiTypes(this IUnityContainer unityContainer, params TypeMap[] typeMaps)
        {
            foreach (var typeMap in typeMaps)
                unityContainer.RegisterType(typeMap.InterfaceType,
                                            typeMap.ClassType,
                                            new TransientLifetimeManager());
        }

        public static void RegisterSingleTypeAndContructor<TClass>(this IUnityContainer unityContainer,
                                                                   params Type[] types)
        {
            // The Types are passed as objects, so InjectionConstructor picks the constructor with
            // exactly these parameter types and resolves each argument from the container. For
            // example, typeof(A), typeof(B) selects a constructor taking (A, B).
            unityContainer.RegisterType<TClass>(new ContainerControlledLifetimeManager(),
                                                new InjectionConstructor(types.OfType<object>().ToArray()));
        }

        public static void RegisterSingleTypeAndConstructorParameters<TClass>(this IUnityContainer unityContainer,
                                                                              params object[] values)
        {
            // These values are used as literal constructor arguments, and the constructor is
            // matched by their types.
            unityContainer.RegisterType<TClass>(new ContainerControlledLifetimeManager(),
                                                new InjectionConstructor(values));
        }

        public static void RegisterSingleTypeAndConstructorDelayed<TClass>(this IUnityContainer unityContainer,
                                                                           params Func<object>[] values) where TClass : class
        {
            unityContainer.RegisterFactory(typeof(TClass),
                                           container =>
                                           {
                                               // The funcs run on the first resolve, not at
                                               // registration, and the singleton lifetime keeps
                                               // them from running again. Each func must return
                                               // non-null, because its runtime type is used to look
                                               // up the constructor.
                                               var arguments = values.Select(func => func.Invoke()).ToArray();
                                               var ctorInfo = typeof(TClass).GetConstructor(arguments.Select(value => value.GetType()).ToArray());
                                               // If no constructor matches the runtime argument
                                               // types, the factory returns null, and that null is
                                               // what the singleton holds.
                                               return ctorInfo?.Invoke(arguments) as TClass;
                                           },
                                           new ContainerControlledLifetimeManager());
        }

        public static void RegisterSingleFactory<T>(this IUnityContainer unityContainer, Func<T> factoryFunc)
        {
            // The container argument is ignored; factoryFunc runs on the first resolve and its
            // result is cached for the container.
            unityContainer.RegisterFactory<T>(_ => factoryFunc(), new ContainerControlledLifetimeManager());
        }

        public static void RegisterMultiFactory<T>(this IUnityContainer unityContainer, Func<T> factoryFunc)
        {
            // factoryFunc runs again on every resolve.
            unityContainer.RegisterFactory<T>(_ => factoryFunc(), new TransientLifetimeManager());
        }

        public static void RegisterNull<T>(this IUnityContainer unityContainer) where T : class
        {
            // Registers null as T's instance instead of leaving T unregistered, so code that
            // depends on T must accept null.
            unityContainer.RegisterInstance((T) null);
        }

        public static void RegisterNullIf<T>(this IUnityContainer unityContainer, bool condition) where T : class
        {
            if (condition)
                unityContainer.RegisterInstance((T) null);
        }

        public static void RegisterIfSupported<T>(this IUnityContainer unityContainer, bool supported) where T : class
        {
            // In either branch T ends up registered: as a singleton when supported, otherwise as a
            // null instance.
            if (supported)
                unityContainer.RegisterSingleType<T>();
            else
                unityContainer.RegisterInstance((T) null);
        }

        public static void SubscribeAutoDispose(this IUnityContainer unityContainer, Window mainView)
        {
            // The strategy is disposed while the container is still alive, because it is resolved
            // from it. Disposing the container comes last.
            mainView.Closed += (s, e) =>
                               {
                                   // ReSharper disable once PossibleNullReferenceException
                                   unityContainer.Resolve<AutoDisposeBuilderStrategy>().Dispose();
                                   AutoDispose.Cleanup();
                                   unityContainer.Dispose();
                               };
        }

        public static IDisposable RegisterTemporary<T>(this IUnityContainer unityContainer, T instance) where T : class
        {
            // Disposing the returned handle ends the temporary registration.
            return new TemporaryRegistration<T>(unityContainer, instance);
        }

        public static IDisposable RegisterTemporary<T>(this IUnityContainer unityContainer) where T : class
        {
            return new TemporaryRegistration<T>(unityContainer);
        }

        public static TResolve RegisterTemporaryAndResolve<TTemp, TResolve>(this IUnityContainer unityContainer) where TTemp : class
        {
            // The temporary TTemp registration lasts only for this single resolve of TResolve. The
            // using block disposes it even if the resolve throws.
            using (unityContainer.RegisterTemporary<TTemp>())
                return unityContainer.Resolve<TResolve>();
        }

        public static void RegisterTypeMaps(this IUnityContainer unityContainer, params ITypeMaps[] typeMapsArray)
        {
            // Every single mapping from every source is registered before any multi mapping. If an
            // interface is listed in both, the later transient registration replaces the singleton
            // one.
            foreach (var typeMap in typeMapsArray.SelectMany<ITypeMaps, TypeMap>(typeMaps => typeMaps.GetSingleTypes()))
                unityContainer.RegisterType(typeMap.InterfaceType,
                                            typeMap.ClassType,
                                            new ContainerControlledLifetimeManager());

            foreach (var typeMap in typeMapsArray.SelectMany<ITypeMaps, TypeMap>(typeMaps => typeMaps.GetMultiTypes()))
                unityContainer.RegisterType(typeMap.InterfaceType,
                                            typeMap.ClassType,
                                            new TransientLifetimeManager());
        }
    }
}
