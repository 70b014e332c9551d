/*
 * Claims every key and menu command as handled without acting on it, and reports each command
 * state as false, so processors consulted after it receive nothing.
 */
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors
{
	internal sealed class RuntimeCommandProcessor : ICommandProcessor
	{
		public bool ProcessCmdKey(Keys keyCode)
		{
			return true;
		}

		public bool ProcessMenuCommand(CommandID menuCommand, params object[] parameters)
		{
			return true;
		}

		public CommandState GetCommandState(CommandID menuCommand)
		{
			return new CommandState(false);
		}
	}
}
