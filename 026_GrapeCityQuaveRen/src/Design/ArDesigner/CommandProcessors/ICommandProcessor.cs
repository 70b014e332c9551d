using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors
{
	/// <summary>
	/// Defines interface of command processor for <see cref="IARDesignerService"/>
	/// </summary>
	/// <remarks>
	/// Keep in Mind that the order of processing is to query the command processors
	/// in a LIFO manner. This allows the most recently added command processors to supersede 
	/// the command processors that were added earlier. It also
	/// allows a command processor to query the command processors that it supersedes
	/// if needed. Processors that do not handle the command state, must return the 
	/// <see cref="CommandState.NotSupported"/>.
	/// <see cref="ProcessMenuCommand"/> and <see cref="GetCommandState"/> should pass the
	/// processing to the upper level command processor until the handled command is found. 
	/// </remarks>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface ICommandProcessor
	{
		/// <summary>
		/// Process commandKeys for this processor.
		/// </summary>
		/// <returns>True if the key was successfully processed.</returns>
        bool ProcessCmdKey(Keys keyCode);

		/// <summary>
		/// Processes designer menu commands.
		/// </summary>
		/// <param name="menuCommand"><see cref="CommandID"/>.</param>
		/// <param name="parameters">Optional command arguments.</param>
		/// <returns>
		/// <see langword="true"/> if handled <paramref name="menuCommand"/>, otherwise <see langword="false"/>.
		/// </returns>
		bool ProcessMenuCommand(CommandID menuCommand, params object[] parameters);

		/// <summary>
		/// Gets the command state of <paramref name="menuCommand"/> command.
		/// </summary>
		/// <param name="menuCommand"><see cref="CommandID"/>.</param>
		/// <returns><see cref="CommandState"/></returns>
		CommandState GetCommandState(CommandID menuCommand);
	}
}
