namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>What a command did, as its <see cref="CommandResult"/> reports it to the view.</summary>
    public enum CommandActions
    {
        None,
        Select,
        Scroll,
        SelectScroll,
        Edit,
        Copy,
        CutCopy,
        MarkCopyRange,
        MarkCutRange,
    }
}
