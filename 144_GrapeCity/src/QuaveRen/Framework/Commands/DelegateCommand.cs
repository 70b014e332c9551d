/*
 * Wraps an action and an optional predicate as a command, casting the untyped command parameter to
 * TParm before passing it on. Listeners learn that availability changed only when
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
      // With no predicate the command can always execute. With a predicate, a parameter that
      // cannot be cast to TParm makes the cast throw.
      return _canExecute == null || _canExecute((TParm) parameter);
    }

    public void Execute(object parameter)
    {
      _execute((TParm) parameter);
    }

    public event EventHandler CanExecuteChanged;

    protected virtual void OnCanExecuteChanged(EventArgs e)
    {
      var canExecuteChanged = CanExecuteChanged;
      if (canExecuteChanged != null)
      {
        canExecuteChanged(this, e);
      }
    }

    public void RaiseCanExecuteChanged()
    {
      OnCanExecuteChanged(EventArgs.Empty);
    }
  }
}
