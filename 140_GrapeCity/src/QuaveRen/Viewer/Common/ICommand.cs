using System;

namespace GrapeCity.QuaveRen.Viewer.Common
{
	/// <summary>
	/// Execution state of a command.
	/// </summary>
	public enum CommandState
	{
		/// <summary>
		/// Not executing.
		/// </summary>
		None = 0,
		/// <summary>
		/// Execution in progress.
		/// </summary>
		Executing
	}
}

namespace GrapeCity.Viewer.Common
{
	/// <summary>
	/// Interface that abstracts any command from a menu, pushbutton or other control.
	/// </summary>
	public interface ICommand
	{
		/// <summary>
		/// Executes the command.
		/// </summary>
		void Execute(object parameter);

		/// <summary>
		/// Returns whether the command can be executed.
		/// </summary>
		bool CanExecute(object parameter);

		/// <summary>
		/// Occurs when the ability of the command to execute changes.
		/// </summary>
		event EventHandler CanExecuteChanged;
	}

	/// <summary>
	/// Command that can notify about changes of its ability to execute.
	/// </summary>
	public interface IDelegateCommand : ICommand
	{
		/// <summary>
		/// Raises the CanExecuteChanged event.
		/// </summary>
		void RaiseCanExecuteChanged();
	}

}
