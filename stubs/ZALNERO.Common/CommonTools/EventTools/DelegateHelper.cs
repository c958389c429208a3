// Stand-in for the maker's ZALNERO.Common.CommonTools.EventTools.DelegateHelper (library not in this repository).
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ZALNERO.Common.CommonTools.EventTools
{
    public static class DelegateHelper
    {
        /// <summary>Removes from every event of source the handlers whose target is target, its lambdas included
        /// (the compiler keeps those in a closure object that holds target).</summary>
        public static void Unsubscribe(object source, object target)
        {
            if (source == null)
                return;
            for (var type = source.GetType(); type != null; type = type.BaseType)
            {
                foreach (var eventInfo in type.GetEvents(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var field = type.GetField(eventInfo.Name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                    var handlers = (field?.GetValue(source) as Delegate)?.GetInvocationList() ?? new Delegate[0];
                    foreach (var handler in handlers.Where(handler => BelongsTo(handler.Target, target)))
                        eventInfo.RemoveEventHandler(source, handler);
                }
            }
        }

        private static bool BelongsTo(object handlerTarget, object target)
        {
            if (ReferenceEquals(handlerTarget, target))
                return true;
            var type = handlerTarget?.GetType();
            return type != null && type.IsDefined(typeof(CompilerGeneratedAttribute), false)
                && type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(field => ReferenceEquals(field.GetValue(handlerTarget), target));
        }
    }
}
