// Stand-in for the maker's ZALNERO.Common.CommonTools.MvvmTools extensions (library not in this repository).
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using ZALNERO.Common.CommonTools.ReflectionTools;

namespace ZALNERO.Common.CommonTools.MvvmTools
{
    public static class MvvmExtensions
    {
        /// <summary>Calls action with the property's new value on each change of it (and at once with its current
        /// value when invokeNow).</summary>
        public static void Subscribe<T>(this INotifyPropertyChanged source, Expression<Func<T>> property, Action<T> action, bool invokeNow = false)
        {
            var name = property.GetPropertyMemberName();
            var getter = property.Compile();
            source.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == name)
                    action(getter());
            };
            if (invokeNow)
                action(getter());
        }
    }
}
