/*
 * Command processor that performs no actions: key and menu commands return true without doing
 * anything, and every command state is reported as disabled.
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
