/*
 * Forwards Execute and CanExecute to an inner command that can be swapped at runtime, and
 * re-raises the inner command's CanExecuteChanged as its own so listeners refresh. It starts with
 * the shared null command, so CanExecute is false until Command is set.
 */
using System;

namespace GrapeCity.Viewer.Common
{
	public sealed class DoubleDelegateCommand : IDelegateCommand, IDisposable
	{
        private IDelegateCommand _command = DelegateCommand.NullCommand;

        public IDelegateCommand Command
        {
            get { return _command; }
            set
            {
                
                // The old command is unsubscribed before the new one is hooked up, so a replaced
                // command no longer triggers this wrapper; every assignment raises
                // CanExecuteChanged, even when the same command is assigned again.
                if (_command != null)
                {
                    _command.CanExecuteChanged -= CommandOnCanExecuteChanged;
                }

                _command = value;

                if (_command != null)
                {
                    _command.CanExecuteChanged += CommandOnCanExecuteChanged;
                }

                RaiseCanExecuteChanged();
            }
        }

        private void CommandOnCanExecuteChanged(object sender, EventArgs args)
        {
            RaiseCanExecuteChanged();
        }

        private void OnCanExecuteChanged(EventArgs e)
        {
            var action = CanExecuteChanged;

            if (action != null)
            {
                action(this, e);
            }
        }


        public void Execute(object parameter)
        {
            if (_command != null) _command.Execute(parameter);
        }

        public bool CanExecute(object parameter)
        {
            if (_command == null) return false;
            return _command.CanExecute(parameter);
        }

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            OnCanExecuteChanged(EventArgs.Empty);
        }

        public void Dispose()
        {
            // After Dispose the inner command is null, so Execute does nothing and CanExecute
            // returns false.
            if (_command != null)
            {
                _command.CanExecuteChanged -= CommandOnCanExecuteChanged;
                _command = null;
            }
        }

    }
}
