/*
 * Adapts two delegates to ICommand so a view can bind to them. Execute runs the action, and
 * CanExecute consults the optional predicate. The owner calls OnCanExecuteChanged when the answer
 * may have changed.
 */
using System;
using System.Windows.Input;

namespace GalvoRo.MVVM
{
    public class RelayCommand : ICommand
    {
        public RelayCommand(Action<object> execute) : this(execute, null)
        {
        }

        private readonly Action<object> _execute = null;
        private readonly Predicate<object> _canExecute = null;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;


        public bool CanExecute(object parameter)
        {
            // With no predicate, as with the one-argument constructor, the command is always
            // enabled.
            return _canExecute != null ? _canExecute(parameter) : true;
        }

        public void Execute(object parameter)
        {
            // A null action makes Execute a no-op rather than throwing.
            if(_execute != null)
                _execute(parameter);
        }

        public void OnCanExecuteChanged()
        {
            // Bound controls re-query CanExecute only when this event is raised.
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
