/*
 * Wraps parameterless actions in the generic command with an object parameter that the lambdas
 * ignore. It also supplies NullDelegateCommand, a shared command that does nothing when executed,
 * reports false and keeps no handlers.
 */
using System;

namespace GrapeCity.Viewer.Common
{
	public sealed class DelegateCommand : DelegateCommand<object>
    {
        public static readonly IDelegateCommand NullCommand = new NullDelegateCommand();

        public DelegateCommand(Action executeAction, Func<bool> canExecute)
            : base(o => executeAction(), o => canExecute())
        {
        }

        /// <summary>
        /// Passes no predicate to the base, so CanExecute is always true.
        /// </summary>
        public DelegateCommand(Action executeAction)
            : base(o => executeAction())
        {
        }
    }

	public sealed class NullDelegateCommand : IDelegateCommand
    {
        public void Execute(object parameter)
        {
            //nothing                
        }

        public bool CanExecute(object parameter)
        {
            return false;
        }

        /// <summary>
        /// Add and remove discard handlers, so subscribers are never held or called.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                //nothing
            }
            remove
            {
                //nothing
            }
        }

        public void RaiseCanExecuteChanged()
        {
            //nothing                
        }
    }
}
