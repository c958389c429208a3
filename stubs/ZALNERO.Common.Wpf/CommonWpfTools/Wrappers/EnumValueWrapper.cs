// Stand-in for ZALNERO.Common.CommonWpfTools.Wrappers of the maker's WPF tools library (not in this repository).
namespace ZALNERO.Common.CommonWpfTools.Wrappers
{
    using System;

    /// <summary>An enum value with the name shown for it.</summary>
    public class EnumValueWrapper<T>
    {
        private EnumValueWrapper(T value, string name)
        {
            Value = value;
            Name = name;
        }

        public T Value { get; }

        public string Name { get; }

        /// <summary>The name comes from nameOf; the value's own name when that gives none.</summary>
        public static EnumValueWrapper<T> Create(T value, Func<T, string> nameOf)
        {
            return new EnumValueWrapper<T>(value, nameOf(value) ?? value.ToString());
        }

        public override string ToString() => Name;

        public override bool Equals(object obj) => obj is EnumValueWrapper<T> other && Equals(Value, other.Value);

        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }
}
