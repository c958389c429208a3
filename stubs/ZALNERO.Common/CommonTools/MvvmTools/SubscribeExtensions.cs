// Stand-in for more of the maker's ZALNERO.Common.CommonTools.MvvmTools extensions (library not in this
// repository): subscriptions to a property reaching a value, and the same extensions under
// MvvmTools.NotifyPropertyChangedExtentions.
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace ZALNERO.Common.CommonTools.MvvmTools
{
    public static class SubscribeExtensions
    {
        /// <summary>Calls action each time the property becomes value (and at once when it is value now and
        /// invokeNow).</summary>
        public static void Subscribe<T>(this INotifyPropertyChanged source, Expression<Func<T>> property, T value, Action action, bool invokeNow = false)
        {
            source.Subscribe(property, newValue =>
            {
                if (Equals(newValue, value))
                    action();
            }, invokeNow);
        }

        /// <summary>Subscribe with the action also called at once.</summary>
        public static void SubscribeInvoked<T>(this INotifyPropertyChanged source, Expression<Func<T>> property, T value, Action action) =>
            source.Subscribe(property, value, action, true);

        public static void SubscribeInvoked<T>(this INotifyPropertyChanged source, Expression<Func<T>> property, Action<T> action, bool invokeNow = true) =>
            source.Subscribe(property, action, invokeNow);
    }
}

namespace ZALNERO.Common.CommonTools.MvvmTools.NotifyPropertyChangedExtentions
{
    public static class NotifyPropertyChangedExtentions
    {
        public static void Subscribe<T>(this INotifyPropertyChanged source, Expression<Func<T>> property, Action<T> action, bool invokeNow = false) =>
            MvvmExtensions.Subscribe(source, property, action, invokeNow);

        public static void SubscribeInvoked<T>(this INotifyPropertyChanged source, Expression<Func<T>> property, Action<T> action, bool invokeNow = true) =>
            MvvmExtensions.Subscribe(source, property, action, invokeNow);
    }
}
