using System;

namespace GrapeCity.Viewer.Common
{
    /// <summary>
    /// A command contract that does not depend on the WPF ICommand type.
    /// </summary>
    public interface ICommand
    {

        /// <summary>
        /// Executes the command.
        /// </summary>
        /// <param name="parameter">Parameters for the command execution.</param>
        void Execute(object parameter);

        /// <summary>
        /// Determines if the command can be executed.
        /// </summary>
        /// <param name="parameter">Parameters for the command execution.</param>
        /// <returns><c>true</c> if the command can be executed, <c>false</c> if it cannot.</returns>
        bool CanExecute(object parameter);

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should
        /// execute.
        /// </summary>
        event EventHandler CanExecuteChanged;

    }
}
