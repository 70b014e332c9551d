namespace FarPoint.Win.Spread.UndoRedo
{
    // inside the namespace: the global namespace's own Command (150) would hide it
    using GrapeCity.Spreadsheet.Commands;

    /// <summary>The spreadsheet commands in the grid's history.</summary>
    public partial class UndoManager
    {
        /// <summary>
        /// Runs the command; a successful one that supports undo joins the undo list, one that
        /// ignores undo is left out, and any other makes the earlier history unusable.
        /// </summary>
        public CommandResult Execute(Command command)
        {
            CommandResult result = command.Execute();
            if (!result.Success)
                return result;
            switch (command.UndoSupport)
            {
                case UndoSupport.Supported:
                    Add(command);
                    break;
                case UndoSupport.Ignore:
                    break;
                default:
                    UndoList.Clear();
                    RedoList.Clear();
                    break;
            }
            return result;
        }

        /// <summary>Runs the commands in order as Execute(Command) does, stopping at the first that fails; true when all succeed.</summary>
        public bool Execute(Command[] commands)
        {
            foreach (Command command in commands)
                if (!Execute(command).Success)
                    return false;
            return true;
        }

        partial void UndoCommand(object entry, ref bool done)
        {
            if (entry is Command command)
                done = command.Undo().Success;
        }

        partial void RedoCommand(object entry, ref bool done)
        {
            if (entry is Command command)
                done = command.Redo(null).Success;
        }
    }
}
