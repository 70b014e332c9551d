using System;

namespace GrapeCity.Viewer.Common
{
	/// <summary>
	/// An empty delegate command that can be used as a null object to "correctly"
	/// return an object from a method call instead of just null.
	/// </summary>
	public sealed class NullDelegateCommand : IDelegateCommand
	{
		/// <summary>
		/// Defines the method to be called when the command is invoked.
		/// </summary>
		/// <param name="parameter">
		/// Data used by the command.  If the command does not require data
		/// to be passed, then this object can be set to <see langword="null"/>.
		/// </param>
		public void Execute(object parameter)
		{
			// empty
		}

		/// <summary>
		/// Defines the method that determines whether the command can
		/// execute in its current state.
		/// </summary>
		/// <param name="parameter">
		/// Data used by the command.  If the command does not require data
		/// to be passed, then this object can be set to <see langword="null"/>.
		/// </param>
		public bool CanExecute(object parameter)
		{
			// Always false, so callers that check CanExecute before Execute never invoke this
			// command, and bound controls can show it as disabled.
			return false;
		}

		/// <summary>
		/// Raised when changes occur that affect whether the command should execute.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			// Handlers are discarded rather than stored, because the answer of CanExecute never
			// changes; subscribers are not kept alive by this object.
			add { }
			remove { }
		}

		
		/// <summary>
		/// Unused method of a null object.
		/// </summary>
		public void RaiseCanExecuteChanged() {}
	}
}
