// Stand-in for ZALNERO.Common.CommonWpfTools.Collections of the maker's WPF tools library (not in this repository).
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace ZALNERO.Common.CommonWpfTools.Collections
{
    /// <summary>An observable collection with a current item (for a selector's SelectedItem).</summary>
    public class ObservableCollectionWithCurrent<T> : ObservableCollection<T>
    {
        private T current;

        public T Current
        {
            get { return current; }
            set
            {
                if (Equals(value, current))
                    return;
                current = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Current)));
            }
        }
    }
}
