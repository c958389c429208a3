// Stand-in for ZALNERO.Common.CommonWpfTools.Extentions of the maker's WPF tools library (not in this repository):
// helpers for elements, element trees, combo boxes and dispatchers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using ZALNERO.Common.CommonWpfTools.Wrappers;
using ZALNERO.Common.Logic.Tools;

namespace ZALNERO.Common.CommonWpfTools.Extentions
{
    public static class WpfExtentions
    {
        /// <summary>Shows the element, or collapses it.</summary>
        public static void SetVisible(this UIElement element, bool visible)
        {
            element.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>The T below the element in the logical tree (built by InitializeComponent), depth first.</summary>
        public static IEnumerable<T> FindChildren<T>(this DependencyObject parent) where T : DependencyObject
        {
            foreach (var child in LogicalTreeHelper.GetChildren(parent).OfType<DependencyObject>())
            {
                if (child is T found)
                    yield return found;
                foreach (var descendant in child.FindChildren<T>())
                    yield return descendant;
            }
        }

        /// <summary>The T below the element in the logical and the visual tree (items generated for a list
        /// included), each once.</summary>
        public static IEnumerable<T> FindAllChildren<T>(this DependencyObject parent) where T : DependencyObject
        {
            var seen = new HashSet<DependencyObject>();
            var pending = new Stack<DependencyObject>();
            pending.Push(parent);
            while (pending.Count > 0)
            {
                var current = pending.Pop();
                var children = LogicalTreeHelper.GetChildren(current).OfType<DependencyObject>();
                if (current is Visual)
                    children = children.Concat(Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(current)).Select(i => VisualTreeHelper.GetChild(current, i)));
                foreach (var child in children.Where(seen.Add).ToList())
                {
                    if (child is T found)
                        yield return found;
                    pending.Push(child);
                }
            }
        }

        /// <summary>The T above the element, nearest first (visual parents, else logical ones).</summary>
        public static IEnumerable<T> FindVisualParents<T>(this DependencyObject element) where T : DependencyObject
        {
            var current = element;
            while (current != null)
            {
                current = (current is Visual ? VisualTreeHelper.GetParent(current) : null) ?? LogicalTreeHelper.GetParent(current);
                if (current is T found)
                    yield return found;
            }
        }

        /// <summary>Fills the combo box with the values, shown by their display names (EnumWrapper).</summary>
        public static void SetEnumWrappers<T>(this ComboBox comboBox, IEnumerable<T> values) where T : struct
        {
            comboBox.Items.Clear();
            foreach (var value in values)
                comboBox.Items.Add(new EnumWrapper<T>(value));
        }

        /// <summary>The value of the selected EnumWrapper, or defaultValue when none is selected.</summary>
        public static T GetSelectedEnumWrapper<T>(this ComboBox comboBox, T defaultValue) where T : struct
        {
            return comboBox.SelectedItem is EnumWrapper<T> wrapper ? wrapper.Value : defaultValue;
        }

        /// <summary>Selects the EnumWrapper of the value (nothing when it is not listed).</summary>
        public static void SetSelectedEnumWrapper<T>(this ComboBox comboBox, T value) where T : struct
        {
            comboBox.SelectedItem = comboBox.Items.OfType<EnumWrapper<T>>().FirstOrDefault(wrapper => wrapper.Value.Equals(value));
        }

        /// <summary>The selected item when it is a T, else defaultValue.</summary>
        public static T GetSelectedItem<T>(this ComboBox comboBox, T defaultValue)
        {
            return comboBox.SelectedItem is T item ? item : defaultValue;
        }

        /// <summary>Fills the combo box with the wrapped values, shown by their names; SelectedValue is the
        /// wrapped value.</summary>
        public static void SetValues<T>(this ComboBox comboBox, IEnumerable<EnumValueWrapper<T>> values)
        {
            comboBox.SelectedValuePath = "Value";
            comboBox.Items.Clear();
            foreach (var value in values)
                comboBox.Items.Add(value);
        }

        public static bool IsLastSelected(this ComboBox comboBox)
        {
            return comboBox.SelectedIndex == comboBox.Items.Count - 1;
        }

        /// <summary>Runs the action later on the object's dispatcher thread.</summary>
        public static DispatcherOperation BeginInvoke(this DispatcherObject dispatcherObject, Action action)
        {
            return dispatcherObject.Dispatcher.BeginInvoke(action);
        }
    }
}
