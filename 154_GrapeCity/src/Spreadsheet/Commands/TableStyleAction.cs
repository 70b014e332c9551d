namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>What a table style command does to a table or pivot table style.</summary>
    public enum TableStyleAction
    {
        Add,
        Remove,
        Modify,
        Replace,
        Apply,
    }
}
