namespace GrapeCity.Spreadsheet.Drawing
{
    /// <summary>How a list box selects (the BIFF8 list box wListType: 0 single, 1 multi, 2 extended).</summary>
    public enum SelectionMode
    {
        None = 0,
        Simple = 1,
        Extended = 2,
    }
}
