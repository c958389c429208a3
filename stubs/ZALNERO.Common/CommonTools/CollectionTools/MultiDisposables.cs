// Stand-in for the maker's ZALNERO.Common.CommonTools.CollectionTools.MultiDisposables (library not in this
// repository): disposes several objects as one.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALNERO.Common.CommonTools.CollectionTools
{
    public class MultiDisposables : IDisposable
    {
        private readonly IDisposable[] disposables;

        public MultiDisposables(IEnumerable<IDisposable> disposables)
        {
            this.disposables = disposables.ToArray();
        }

        public void Dispose()
        {
            foreach (var disposable in disposables)
                disposable.Dispose();
        }
    }
}
