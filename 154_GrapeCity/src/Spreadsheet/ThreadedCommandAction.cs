namespace GrapeCity.Spreadsheet
{
    /// <summary>What a threaded comment command does.</summary>
    public enum ThreadedCommandAction
    {
        Add,
        Edit,
        Delete,
        Resolved,
        Previous,
        Next,
    }
}
