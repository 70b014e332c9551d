namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>
    /// How a command takes part in undo. The command manager keeps a Supported command in its undo
    /// list, leaves history alone for an Ignore command, and clears both undo and redo lists for any
    /// other value. Full is the form the filter and range commands set when undo is offered, so it
    /// stands for Supported.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public enum UndoSupport
    {
        None,
        Supported,
        Ignore,
        All,
        SaveWholeSheet,
        Full = Supported
    }
}
