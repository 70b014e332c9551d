/*
 * Declares the server side of the command channel: commands run synchronously or return a
 * RemoteTask, and subscribers observe CommandExecuted.
 */
using GrapeCity.SpreadSheet.Design.Common;

namespace GrapeCity.SpreadSheet.Design.Common
{
    public interface ICommandServerObject
    {
        event GlobalCommands.GlobalEventHandler CommandExecuted;

        RemoteTask InvokeCommandAsync(GlobalCommandExecutedEventArgs e);

        void InvokeCommand(GlobalCommandExecutedEventArgs e);
    }
}
