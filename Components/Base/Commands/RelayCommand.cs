/*
 * Adapts delegates to WPF's ICommand. RelayCommand takes untyped object delegates and hands them
 * to DelegateCommand<object>, which casts the command parameter to T before calling them.
 * Enablement is re-queried whenever WPF's CommandManager raises RequerySuggested, so no explicit
 * change notification is needed.
 */
using System;
using System.Windows.Input;

namespace Commands
{
    /// <summary>
    /// Command that relays its work to the delegates it is given.
    /// </summary>
    public class RelayCommand : DelegateCommand<object>
    {
        public RelayCommand(Action<object> execute) : base(execute)
        {
        }

        /// <summary>
        /// A null predicate stays null, so the command is then always executable; otherwise it is
        /// wrapped as a Func for the base constructor.
        /// </summary>
        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
            : base(execute, canExecute == null ? null : new Func<object, bool>(canExecute))
        {
        }
    }

    /// <summary>
    /// Command with a typed parameter.
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        public DelegateCommand(Action<T> execute) : this(execute, null)
        {
        }

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // The cast throws InvalidCastException if a bound parameter is not a T, and a null
            // parameter also fails when T is a value type.
            return canExecute == null || canExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            execute((T)parameter);
        }
    }
}
