/*
 * Checks how the container factory's two flags change the sharing and disposal of resolved
 * objects. It uses a disposable that counts its disposals and a holder that receives it through
 * its constructor.
 */
using System;
using System.Linq;
using Seldavex.Common.DependencyInjectionTools;
using Seldavex.Common.DependencyInjectionTools.Extentions;
using Unity;
using Xunit;

namespace Common.Tests
{
    public class DependencyInjectionTests
    {
        public class Counted : IDisposable
        {
            public int DisposeCount;
            public void Dispose() => DisposeCount++;
        }

        public class Holder
        {
            public Holder(Counted counted) => Counted = counted;
            public Counted Counted { get; }
        }

        [Fact]
        public void SingleInstancesAreSharedOnlyWhenAskedFor()
        {
            var single = ContainerFactory.CreateContainer(true, false);
            var first = single.Resolve<Counted>();
            // A collection runs between the two resolves, and the same instance still comes back.
            GC.Collect();
            Assert.Same(first, single.Resolve<Holder>().Counted);
            var multi = ContainerFactory.CreateContainer(false, false);
            Assert.NotSame(multi.Resolve<Counted>(), multi.Resolve<Counted>());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void BuiltObjectsAreDisposedOnceWithTheContainer(bool useSingleInstances)
        {
            var container = ContainerFactory.CreateContainer(useSingleInstances, true);
            // One object is resolved directly and one is built as a constructor argument; each
            // must be disposed exactly once, whether shared or not.
            var built = new[] { container.Resolve<Counted>(), container.Resolve<Holder>().Counted };
            container.Dispose();
            Assert.All(built, counted => Assert.Equal(1, counted.DisposeCount));
        }

        [Fact]
        public void ClosingTheMainViewDisposesBuiltObjectsOnce()
        {
            // The steps of SubscribeAutoDispose's Closed handler; a WPF window cannot be shown here.
            var container = ContainerFactory.CreateContainer();
            container.RegisterMultiType<Counted>();
            var counted = container.Resolve<Holder>().Counted;
            // The strategy type is looked up by its full name through reflection and then resolved
            // from the container.
            var strategyType = typeof(ContainerFactory).Assembly.GetType("Seldavex.Common.DependencyInjectionTools.AutoDisposeBuilderStrategy");
            ((IDisposable)container.Resolve(strategyType)).Dispose();
            Assert.Equal(1, counted.DisposeCount);
            // Disposing the container afterwards does not dispose the object a second time.
            container.Dispose();
            Assert.Equal(1, counted.DisposeCount);
        }
    }
}
