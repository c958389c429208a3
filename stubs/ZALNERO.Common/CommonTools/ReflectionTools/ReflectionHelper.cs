// Stand-in for the maker's ZALNERO.Common.CommonTools.ReflectionTools.ReflectionHelper (library not in this repository).
using System;
using System.Linq;
using System.Reflection;

namespace ZALNERO.Common.CommonTools.ReflectionTools
{
    public static class ReflectionHelper
    {
        /// <summary>Calls target's parameterless generic method methodName with the given type arguments.</summary>
        public static object CallGeneric(object target, string methodName, Type[] typeArguments)
        {
            var method = target.GetType()
                               .GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                               .Single(info => info.Name == methodName && info.IsGenericMethodDefinition &&
                                               info.GetGenericArguments().Length == typeArguments.Length &&
                                               info.GetParameters().Length == 0);
            return method.MakeGenericMethod(typeArguments).Invoke(target, null);
        }
    }
}

namespace ZALNERO.Common.CommonTools.ReflectionTools
{
    using System.Linq.Expressions;

    public static class ExpressionExtensions
    {
        /// <summary>The name of the property an expression such as () => x.Name reads.</summary>
        public static string GetPropertyMemberName<T>(this Expression<Func<T>> expression) =>
            ((MemberExpression)expression.Body).Member.Name;
    }
}
