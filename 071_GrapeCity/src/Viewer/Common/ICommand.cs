/*
 * Command contract: Execute runs it, CanExecute checks it, and CanExecuteChanged asks listeners to
 * check again.
 */
using System;

namespace GrapeCity.Viewer.Common
{
    public interface ICommand
    {
        void Execute(object parameter);
        bool CanExecute(object parameter);
        event EventHandler CanExecuteChanged;
    }
}
