/*
 * A command that is always disabled and does nothing; subscriptions to CanExecuteChanged are
 * discarded, so the event never fires.
 */
using System;

namespace GrapeCity.Viewer.Common
{
  public sealed class NullDelegateCommand : IDelegateCommand
  {
    public void Execute(object parameter)
    {
    }

    public bool CanExecute(object parameter)
    {
      return false;
    }

    public event EventHandler CanExecuteChanged
    {
      add
      {
      }
      remove
      {
      }
    }

    public void RaiseCanExecuteChanged()
    {
    }
  }
}
