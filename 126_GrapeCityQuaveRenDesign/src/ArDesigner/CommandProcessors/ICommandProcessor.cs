/*
 * Contract for routing key presses and menu commands, with optional parameters, to a designer,
 * plus a query for each command's state.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ICommandProcessor
    {
        bool ProcessCmdKey(Keys keyCode);

        bool ProcessMenuCommand(CommandID menuCommand, params object[] parameters);

        CommandState GetCommandState(CommandID menuCommand);
    }
}
