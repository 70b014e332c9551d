/*
 * Forwards Execute and CanExecute to an inner command that can be swapped at any time, and
 * re-raises the inner command's CanExecuteChanged with itself as sender. Replacing the inner
 * command moves the subscription and always raises CanExecuteChanged, so bound controls re-query.
 */
using System;

namespace GrapeCity.Viewer.Common
{
  public sealed class DoubleDelegateCommand : IDelegateCommand, IDisposable
  {
    public IDelegateCommand Command
    {
      get { return _command; }
      set
      {
        // Unhooking the old command first keeps it from raising changes through this wrapper after
        // it is replaced.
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
      EventHandler handler = this.CanExecuteChanged;
      if (handler != null)
      {
        handler(this, e);
      }
    }

    public void Execute(object parameter)
    {
      if (_command != null)
      {
        _command.Execute(parameter);
      }
    }

    public bool CanExecute(object parameter)
    {
      // A null inner command, as after Dispose or when set to null, leaves the command disabled.
      if (_command == null)
      {
        return false;
      }
      return _command.CanExecute(parameter);
    }

    public event EventHandler CanExecuteChanged;

    public void RaiseCanExecuteChanged()
    {
      OnCanExecuteChanged(EventArgs.Empty);
    }

    private IDelegateCommand _command = DelegateCommand.NullCommand;

    #region Implementation of IDisposable

    public void Dispose()
    {
      if (_command != null)
      {
        _command.CanExecuteChanged -= CommandOnCanExecuteChanged;
        _command = null;
      }
    }

    #endregion
  }
}
