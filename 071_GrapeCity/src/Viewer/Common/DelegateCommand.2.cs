/*
 * Adapts a typed execute action and an optional predicate to the untyped command members, casting
 * each incoming parameter to TParm before calling them; listeners are notified only when
 * RaiseCanExecuteChanged is called.
 */
using System;

namespace GrapeCity.Viewer.Common
{
	public class DelegateCommand<TParm> : IDelegateCommand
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

        public DelegateCommand(Action<TParm> executeAction)
            : this(executeAction, null)
        {
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate the command is always executable; a parameter that is not a TParm
            // throws InvalidCastException here and in Execute.
            return _canExecute == null || _canExecute((TParm)parameter);
        }

        public void Execute(object parameter)
        {
            _execute((TParm)parameter);
        }

        public event EventHandler CanExecuteChanged;

        protected virtual void OnCanExecuteChanged(EventArgs e)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot cause a null invocation.
            var action = CanExecuteChanged;

            if (action != null)
            {
                action(this, e);
            }
        }

        public void RaiseCanExecuteChanged()
        {
            OnCanExecuteChanged(EventArgs.Empty);
        }
    }
}
