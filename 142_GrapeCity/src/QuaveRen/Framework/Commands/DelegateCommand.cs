/*
 * Wraps delegates as a command: Execute casts the untyped parameter to TParm and runs the action,
 * and CanExecute asks the optional predicate. Listeners learn that availability changed only when
 * RaiseCanExecuteChanged is called.
 */
using System;

namespace GrapeCity.QuaveRen.Framework.Commands
{
    internal class DelegateCommand<TParm> : IDelegateCommand
    {
        private readonly Predicate<TParm> _canExecute;

        private readonly Action<TParm> _execute;

        public DelegateCommand(Action<TParm> executeAction, Predicate<TParm> canExecute)
        {
            if (executeAction == null)
            {
                throw new ArgumentNullException("executeAction");
            }

            _execute = executeAction;
            _canExecute = canExecute;
        }

        public DelegateCommand(Action<TParm> executeAction) : this(executeAction, null)
        {
        }

        public bool CanExecute(object parameter)
        {
            // A missing predicate means the command is always executable. A parameter that cannot
            // be cast to TParm throws here and in Execute, and so does null when TParm is a value
            // type.
            return _canExecute == null || _canExecute((TParm)parameter);
        }

        public void Execute(object parameter)
        {
            _execute((TParm)parameter);
        }

        public event EventHandler CanExecuteChanged;

        protected virtual void OnCanExecuteChanged(EventArgs e)
        {
            CanExecuteChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Raises the CanExecuteChanged event.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            OnCanExecuteChanged(EventArgs.Empty);
        }
    }

    /// <summary>
    /// The parameterless form wraps the action so that the command parameter it receives is
    /// ignored.
    /// </summary>
    internal class DelegateCommand : DelegateCommand<object>
    {
        // constructors are delegated to generic T version.

        public DelegateCommand(Action executeAction)
            : base(o => { executeAction(); })
        {
        }
    }
}
