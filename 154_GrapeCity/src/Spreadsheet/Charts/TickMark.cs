namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Where an axis draws its tick marks (ST_TickMark: none, out, in, cross).
    /// </summary>
    public enum TickMark
    {
        None,
        Outside,
        Inside,
        Cross
    }
}
