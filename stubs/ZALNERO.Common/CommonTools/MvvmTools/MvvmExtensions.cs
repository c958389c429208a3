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
        /// value unless onChangeOnly).</summary>
        public static void Subscribe<T>(this INotifyPropertyChanged source, Expression<Func<T>> property, Action<T> action, bool onChangeOnly)
        {
            var name = property.GetPropertyMemberName();
            var getter = property.Compile();
            source.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == name)
                    action(getter());
            };
            if (!onChangeOnly)
                action(getter());
        }

        /// <summary>Calls action each time the property changes to value (and at once if it has that value now and
        /// atOnce is set).</summary>
        public static void Subscribe<T>(this INotifyPropertyChanged source, Expression<Func<T>> property, T value, Action action,
                                        bool atOnce = false)
        {
            source.Subscribe(property, newValue =>
            {
                if (Equals(newValue, value))
                    action();
            }, !atOnce);
        }
    }
}
