namespace GrapeCity.Spreadsheet.Commands
{
    /// <summary>What a filter command does to an auto filter.</summary>
    public enum AutoFilterActions
    {
        FilterByCell,
        ReApply,
        Clear,
        Toggle,
        Replace,
        ChangeCriteria,
    }
}
