/*
 * Checks the hardware factory's split between public and private registrations, its single and
 * multi types, and its wrapper and custom resolver, using small nested types as the parts. Public
 * resolves see only public registrations and give null for anything else. Single types give one
 * shared instance, and multi types give a new one on each resolve. The temporary registration test
 * reuses Counted and Holder from the dependency injection tests.
 */
using System;
using System.Collections.Generic;
using Seldavex.Common.DependencyInjectionTools;
using Seldavex.Common.DependencyInjectionTools.Extentions;
using Unity;
using Xunit;
using ZALNERO.Common.CommonTools;
using static Common.Tests.DependencyInjectionTests;

namespace Common.Tests
{
    public class HardwareFactoryTests
    {
        public interface IPart { }
        public class Part : IPart, IDisposable
        {
            public int DisposeCount;
            public void Dispose() => DisposeCount++;
        }
        public interface IHidden { }
        public class Hidden : IHidden { }
        public class PartFactory : IFactory<IPart>
        {
            /// <summary>
            /// One static instance, so a resolve that went through this factory can be told apart
            /// from one built by the container.
            /// </summary>
            public static readonly Part Made = new Part();
            public IPart Resolve() => Made;
        }

        /// <summary>
        /// Maps IPart to Part as a single type and IHidden to Hidden as a multi type.
        /// </summary>
        private class Maps : ITypeMaps
        {
            public IEnumerable<TypeMap> GetSingleTypes() => new[] { new TypeMap(typeof(IPart), typeof(Part)) };
            public IEnumerable<TypeMap> GetMultiTypes() => new[] { new TypeMap(typeof(IHidden), typeof(Hidden)) };
        }

        [Fact]
        public void PublicAndPrivateRegistrations()
        {
            var factory = new HardwareFactory();
            factory.RegisterSingleType<IPart, Part>();
            factory.RegisterPrivateMultiType<IHidden, Hidden>();
            // The single type is shared between the interface and the concrete class.
            Assert.Same(factory.PublicResolve<IPart>(), factory.Resolve<Part>());
            Assert.Null(factory.PublicResolve<IHidden>());
            Assert.NotSame(factory.PrivateResolve<IHidden>(), factory.PrivateResolve<IHidden>());
            Assert.Null(factory.PrivateResolve<IDisposable>());
            // A private IFactory<IPart> makes private resolves of IPart come from the factory,
            // while the public resolve still gives the registered Part.
            factory.RegisterPrivateSingleType<IFactory<IPart>, PartFactory>();
            Assert.Same(PartFactory.Made, factory.PrivateResolve<IPart>());
            Assert.NotSame(PartFactory.Made, factory.PublicResolve<IPart>());
        }

        [Fact]
        public void RegisteredSingleTypesAreBuiltEarlyAndDisposedOnce()
        {
            var factory = new HardwareFactory();
            factory.RegisterPublicTypes(new Maps());
            // CreateSingleTypes builds the single types before any resolve; disposing the
            // container later disposes that part exactly once.
            factory.CreateSingleTypes();
            var part = (Part)factory.PublicResolve<IPart>();
            Assert.Same(part, factory.PublicResolve<Part>());
            Assert.NotSame(factory.PublicResolve<IHidden>(), factory.PublicResolve<IHidden>());
            factory.UnityContainer.Dispose();
            Assert.Equal(1, part.DisposeCount);
        }

        [Fact]
        public void RegisterAllAndPrivateTypesUseTheNamedMethod()
        {
            var factory = new HardwareFactory();
            // Private registration keeps both maps out of public resolves. RegisterAll, given
            // RegisterMultiType by name, then registers IHidden publicly.
            factory.RegisterPrivateTypes(new Maps());
            Assert.Null(factory.PublicResolve<IPart>());
            Assert.Same(factory.PrivateResolve<IPart>(), factory.PrivateResolve<Part>());
            Assert.Null(factory.PublicResolve<IHidden>());
            factory.RegisterAll(nameof(HardwareFactory.RegisterMultiType), new[] { new TypeMap(typeof(IHidden), typeof(Hidden)) });
            Assert.NotNull(factory.PublicResolve<IHidden>());
        }

        [Fact]
        public void TemporaryRegistrationResolvesToNullAfterwards()
        {
            var container = ContainerFactory.CreateContainer(false, false);
            var counted = new Counted();
            // Inside the using block the instance fills Holder's constructor argument; once the
            // registration is disposed, resolving the type gives null.
            using (container.RegisterTemporary(counted))
                Assert.Same(counted, container.Resolve<Holder>().Counted);
            Assert.Null(container.Resolve<Counted>());
        }

        public class Wrapped
        {
            /// <summary>
            /// The wrapper's string argument picks this constructor, and the default size of 3 is
            /// kept.
            /// </summary>
            public Wrapped(string name, int size = 3) { Name = name; Size = size; }
            public Wrapped(Counted counted) { }
            public string Name;
            public int Size;
        }

        public class WrappedWrapper : ResolveWrapper<Wrapped>
        {
            public WrappedWrapper() : base("one") { }
        }

        [Fact]
        public void ResolveWrapperAndCustomResolver()
        {
            var factory = new HardwareFactory();
            // The wrapper supplies "one" to the constructor, and later public resolves return the
            // same object.
            ResolveWrapper<Wrapped>.RegisterPublicInterface<Wrapped, WrappedWrapper>(factory);
            var wrapped = factory.PublicResolve<Wrapped>();
            Assert.Equal("one", wrapped.Name);
            Assert.Equal(3, wrapped.Size);
            Assert.Same(wrapped, factory.PublicResolve<Wrapped>());
            var counted = new Counted();
            // The custom resolver builds a Holder with the given Counted in place of whatever the
            // container would resolve.
            Assert.Same(counted, factory.Resolve<CustomResolver>().ResolveOverrideSpecific<Holder, Counted>(counted).Counted);
        }
    }
}
