using System.Windows.Input;

namespace GrapeCity.QuaveRen.Framework.Commands
{
    /// <summary>
    /// Represents the interface for Delegate Command
    /// </summary>
    public interface IDelegateCommand : ICommand
    {
        /// <summary>
        /// Notify the listener that Execute or CanExecute has changed
        /// </summary>
        void RaiseCanExecuteChanged();
    }
}
