// Stand-in for the maker's ZALNERO.Common.CommonWpfTools.Commands (library not in this repository): commands that
// run an action, for binding buttons to view models.
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Input;

namespace ZALNERO.Common.CommonWpfTools.Commands
{
    /// <summary>Runs an action with the command parameter, a T.</summary>
    public class ParameterCommand<T> : ICommand
    {
        private readonly Action<T> action;

        public ParameterCommand(Action<T> action)
        {
            this.action = action;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            action((T)parameter);
        }
    }

    /// <summary>Runs an action while it can execute: always, as fixed at construction, or as canExecute says, asked
    /// again on each property change of the source, from any thread. CanExecuteChanged goes through the
    /// synchronization context that made the command (in WPF the UI thread's: a button is enabled on its own thread).</summary>
    public class DynamicCommand : ICommand
    {
        private readonly Action action;
        private readonly Func<bool> canExecute;
        private readonly SynchronizationContext context = SynchronizationContext.Current;

        public DynamicCommand(Action action, bool canExecute = true)
        {
            this.action = action;
            this.canExecute = () => canExecute;
        }

        public DynamicCommand(INotifyPropertyChanged source, Action action, Func<bool> canExecute)
        {
            this.action = action;
            this.canExecute = canExecute;
            source.PropertyChanged += (sender, e) =>
            {
                if (context == null)
                    CanExecuteChanged?.Invoke(this, EventArgs.Empty);
                else
                    context.Post(state => CanExecuteChanged?.Invoke(this, EventArgs.Empty), null);
            };
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => canExecute();

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                action();
        }
    }
}
